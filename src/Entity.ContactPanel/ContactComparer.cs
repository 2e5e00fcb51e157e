/*
 * Orders contact list items for display, taking the sort direction, the first/last name order and
 * the sort key from the DisplaySort configuration when constructed. Compare reads those three
 * properties on every call, so changing them affects the next sort. SaveConfig writes the current
 * values back and persists them.
 */
using System;
using System.Windows.Forms;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.Client.Entity
{
    public class ContactComparer : EntityComparer
    {
        public ContactComparer()
        {
            this.SortOrder = DisplaySort.IfArrangeAtoZ[EntityType.Contact] ? SortOrder.Ascending : SortOrder.Descending;
            this.DisplayOptions = DisplaySort.ContactIfDisplayFirstLast
                ? TextDisplayOptions.FirstLast
                : TextDisplayOptions.LastFirst;
            this.SortOptions = DisplaySort.SortOptionsDic[EntityType.Contact];
        }

        public override Int32 Compare(IListViewBindItem x, IListViewBindItem y)
        {
            // Nulls sort before any item, and two nulls compare as equal.
            if (null == x && null == y)
            {
                return 0;
            }

            if (null == x)
            {
                return -1;
            }

            if (null == y)
            {
                return 1;
            }

            // The exact type is checked, so even a subclass of ContactBindItem returns -1, and the
            // same -1 comes back whichever side fails.
            if (x.GetType() != typeof(ContactBindItem))
            {
                return -1;
            }

            if (y.GetType() != typeof(ContactBindItem))
            {
                return -1;
            }

            // Both casts succeed because the exact type checks above passed.
            var contactBindItemX = (ContactBindItem)x;
            var contactBindItemY = (ContactBindItem)y;

            switch (SortOptions)
            {
                case SortOptions.Name:
                    var nameX = "";
                    var nameY = "";

                    // Example: first name Ann and last name Lee give "Ann Lee" under FirstLast and
                    // "Lee Ann" under LastFirst; any other display option leaves both names empty
                    // and equal.
                    switch (DisplayOptions)
                    {
                        case TextDisplayOptions.FirstLast:
                            nameX = $"{contactBindItemX.EntityItem.FirstName} {contactBindItemX.EntityItem.LastName}";
                            nameY = $"{contactBindItemY.EntityItem.FirstName} {contactBindItemY.EntityItem.LastName}";
                            break;
                        case TextDisplayOptions.LastFirst:
                            nameX = $"{contactBindItemX.EntityItem.LastName} {contactBindItemX.EntityItem.FirstName}";
                            nameY = $"{contactBindItemY.EntityItem.LastName} {contactBindItemY.EntityItem.FirstName}";
                            break;
                    }

                    switch (SortOrder)
                    {
                        case SortOrder.Ascending:
                            // Ordinal ignore-case comparison treats "adam lee" and "Adam Lee" as
                            // equal and orders by character codes, not by culture rules.
                            return String.Compare(nameX, nameY, StringComparison.OrdinalIgnoreCase);
                        case SortOrder.Descending:
                            // Descending swaps the operands rather than negating the result.
                            return String.Compare(nameY, nameX, StringComparison.OrdinalIgnoreCase);
                        default:
                            // A sort order other than Ascending or Descending makes every pair
                            // equal.
                            return 0;
                    }
                case SortOptions.Date:
                    // The date-added, last-activity and priority cases below follow the same
                    // pattern: the value's own CompareTo, with the operands swapped for
                    // Descending.
                    var dateTimeX = contactBindItemX.EntityItem.DateAdded;
                    var dateTimeY = contactBindItemY.EntityItem.DateAdded;

                    switch (SortOrder)
                    {
                        case SortOrder.Ascending:
                            return dateTimeX.CompareTo(dateTimeY);
                        case SortOrder.Descending:
                            return dateTimeY.CompareTo(dateTimeX);
                        default:
                            return 0;
                    }
                case SortOptions.LastActivity:
                    var lastActivityX = contactBindItemX.EntityItem.LastActivityTime;
                    var lastActivityY = contactBindItemY.EntityItem.LastActivityTime;

                    switch (SortOrder)
                    {
                        case SortOrder.Ascending:
                            return lastActivityX.CompareTo(lastActivityY);
                        case SortOrder.Descending:
                            return lastActivityY.CompareTo(lastActivityX);
                        default:
                            return 0;
                    }
                case SortOptions.MyPriority:
                    var priorityX = contactBindItemX.EntityItem.Priority;
                    var priorityY = contactBindItemY.EntityItem.Priority;

                    switch (SortOrder)
                    {
                        case SortOrder.Ascending:
                            return priorityX.CompareTo(priorityY);
                        case SortOrder.Descending:
                            return priorityY.CompareTo(priorityX);
                        default:
                            return 0;
                    }
                // An unknown sort key treats every pair as equal.
                default:
                    return 0;
            }
        }

        public override void SaveConfig()
        {
            // Each setting is written back to the static configuration before
            // InstanceOf().SaveConfig persists it.
            DisplaySort.IfArrangeAtoZ[EntityType.Contact] = this.SortOrder == SortOrder.Ascending;
            DisplaySort.ContactIfDisplayFirstLast = this.DisplayOptions == TextDisplayOptions.FirstLast;
            DisplaySort.SortOptionsDic[EntityType.Contact] = this.SortOptions;
            DisplaySort.InstanceOf().SaveConfig();
        }
    }
}
