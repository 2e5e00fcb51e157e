/*
 * String keys passed to a form's PerformAction: one loads entities into the contact panel, and the
 * other asks the panel for the contacts checked in it.
 */
namespace PELDEBEX.Client.Entity.ContactPanel
{
    public static class EntityCommandNames
    {
        public const string LoadEntityContactPanel = "Entity.ContactPanel.LoadEntityContactPanel";
    }
}

namespace PELDEBEX.Client.Entity.EntityPanel
{
    public static class EntityPanelCommandNames
    {
        public const string CheckContacts = "Entity.EntityPanel.CheckContacts";
    }
}
