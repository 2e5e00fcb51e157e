/*
 * Supplies the icon index and display text for one contact in a bound list, reading flags and
 * names from the wrapped EntityItem. The icon depends on whether the contact is a system contact,
 * is owned by someone other than the logged-in user, or is prohibited or purchased. The text
 * follows the name order set by the shared EntityComparer.DisplayOptions.
 */
using System;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Icon;

namespace PELDEBEX.Client.Entity
{
    public class ContactBindItem : EntityBindItem<ContactItem>
    {
        #region ImageIndex
        /// <summary>
        /// The checks run in a fixed order and the first match wins: system status beats ownership,
        /// and prohibited beats purchased. For example, a contact owned by the logged-in user that
        /// is both prohibited and purchased gets ContactProhibited.
        /// </summary>
        public override int ImageIndex
        {
            get
            {
                if (EntityItem.IfSystem)
                {
                    return ControlIconList.ContactLocal;
                }
                
                // Contacts whose owner differs from the logged-in user take the shared icons,
                // checked in the same prohibited-before-purchased order as the user's own contacts
                // below.
                if (EntityItem.OwnerId != Global.Global.LoginUserId && !EntityItem.IfSystem)
                {
                    if (EntityItem.Prohibited)
                    {
                        return ControlIconList.SharedContactProhibited;
                    }

                    if (EntityItem.IsPurchased)
                    {
                        return ControlIconList.SharedContactPurchased;
                    }
                    
                    return ControlIconList.SharedContact;
                }

                if (EntityItem.Prohibited)
                {
                    return ControlIconList.ContactProhibited;
                }
                
                if (EntityItem.IsPurchased)
                {
                    return ControlIconList.ContactPurchased;
                }

                return ControlIconList.Contact;
            }
        }
        #endregion

        #region Text
        /// <summary>
        /// Builds the label from the trimmed first and last names in the order DisplayOptions sets.
        /// If only one name is present, that name is shown alone in either mode. If neither is
        /// present, or for any other option, the base text is used.
        /// </summary>
        public override string Text
        {
            get
            {
                switch (EntityComparer.DisplayOptions)
                {
                    case TextDisplayOptions.FirstLast:
                        if (!String.IsNullOrEmpty(EntityItem.FirstName) && !String.IsNullOrEmpty(EntityItem.LastName))
                        {
                            return EntityItem.FirstName.Trim() + " " + EntityItem.LastName.Trim();
                        }
                        if (!String.IsNullOrEmpty(EntityItem.FirstName))
                        {
                            return EntityItem.FirstName.Trim();
                        }
                        if (!String.IsNullOrEmpty(EntityItem.LastName))
                        {
                            return EntityItem.LastName.Trim();
                        }
                        return base.Text;
                    case TextDisplayOptions.LastFirst:
                        if (!String.IsNullOrEmpty(EntityItem.FirstName) && !String.IsNullOrEmpty(EntityItem.LastName))
                        {
                            // For example, FirstName " Ann" and LastName "Lee " give "Lee, Ann",
                            // while FirstLast gives "Ann Lee".
                            return EntityItem.LastName.Trim() + ", " + EntityItem.FirstName.Trim();
                        }
                        if (!String.IsNullOrEmpty(EntityItem.FirstName))
                        {
                            return EntityItem.FirstName.Trim();
                        }
                        if (!String.IsNullOrEmpty(EntityItem.LastName))
                        {
                            return EntityItem.LastName.Trim();
                        }
                        return base.Text;
                    default:
                        return base.Text;
                }
            }
        }
        #endregion

        public ContactBindItem()
        {
        }
    }
}
