/*
 * Declares drag-and-drop payload types and event-argument types, each in its own namespace. They
 * cover entities, email, phone, fax, recordings, calendar, notes, files, documents, scans, tasks
 * and opportunities. Most carry no members, so only their runtime type tells them apart.
 * EntityDragItem records which kind of entity is being dragged, and its two subclasses add nothing
 * but a distinct type. The email and phone event arguments each carry a single IsKnown flag.
 */
using PELDEBEX.Client.Framework.Business;

namespace PELDEBEX.Client.Framework.Main.BusinessPanel.DragItems
{
    public class EntityDragItem
    {
        /// <summary>
        /// The dragged entity's kind. Both subclasses inherit it.
        /// </summary>
        public EntityType EntityType { get; set; }
    }

    public class EntityFromProjectDragItem : EntityDragItem
    {
    }

    public class ProjectToEntityDragItem : EntityDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Email.Action.DragItems
{
    public class EmailDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Email.Action.EventArgs
{
    public class NewEmailEventArgs
    {
        /// <summary>
        /// The only data this argument carries. NewPhoneEventArgs has the same shape.
        /// </summary>
        public bool IsKnown { get; set; }
    }
}

namespace PELDEBEX.Client.Framework.Phone.Action.DragItems
{
    public class PhoneDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Phone.Action.EventArgs
{
    public class NewPhoneEventArgs
    {
        public bool IsKnown { get; set; }
    }
}

namespace PELDEBEX.Client.Framework.Fax.Action.DragItems
{
    public class FaxDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Fax.Action.EventArgs
{
    public class NewFaxEventArgs
    {
    }
}

namespace PELDEBEX.Client.Framework.Recording.Action.DragItems
{
    public class RecordingDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Recording.Action.EventArgs
{
    public class NewRecordingEventArgs
    {
    }
}

namespace PELDEBEX.Client.Framework.Calendar.Action.DragItems
{
    public class CalendarDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Calendar.Action.EventArgs
{
    public class NewCalendarEventArgs
    {
    }
}

namespace PELDEBEX.Client.Framework.Note.Action.DragItems
{
    public class NoteDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Note.Action.EventArgs
{
    public class NewNoteEventArgs
    {
    }
}

namespace PELDEBEX.Client.Framework.Windows.DragItems
{
    public class OleFileDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Documents.DocumentDepot.DragItems
{
    public class DepotDocumentDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Documents.DocumentDepot.EventArgs
{
    public class DepotItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Scan.LogPanel.EventArgs
{
    public class NewScanEventArgs
    {
    }
}

namespace PELDEBEX.Client.Framework.Tasks
{
    public class TaskDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Opportunity.Action.EventArgs
{
    public class OpportunityDragItem
    {
    }
}

namespace PELDEBEX.Client.Framework.Generic
{
    /// <summary>
    /// Generic over T yet stores nothing, so each closed type such as
    /// NewEventArgs&lt;ContactItem&gt; is a distinct marker type.
    /// </summary>
    public class NewEventArgs<T>
    {
    }
}
