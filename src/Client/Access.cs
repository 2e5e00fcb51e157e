/*
 * Declares the client's view of the server as interfaces, a static slot that holds the live
 * server, and static facades that forward contact and user calls to it. ServerProvider.Server is
 * the one shared piece of state. Every method in Shared reads it at call time, so it must be
 * assigned before any of them runs, and replacing it redirects all later calls. The facades add no
 * logic of their own beyond adapting parameters to the IContactServer signatures.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.License;

namespace PELDEBEX.Client.Access.Proxy
{
    public interface IServer
    {
        IContactServer ContactDB { get; }

        UserItem CurrentUser();

        bool IsLicensed(ClientFeatureType feature);
    }

    public interface IContactServer
    {
        IList<ContactItem> ContactsFromEntity(Guid? parentId);

        ContactItem ContactFromContactId(Guid id);

        IList<ContactItem> GetContactsFromName(string fullName);

        IList<ContactItem> LoadAllByBirthday(Guid userId, bool ownerOnly);

        void Delete(Guid id);

        void EnableDisable(IList<Guid> ids, bool ifDisable);
    }

    /// <summary>
    /// A user is an entity whose type is set to Employee at construction. Permissions starts as an
    /// empty list rather than null, so Contains checks on a fresh instance work without a null
    /// test.
    /// </summary>
    public class UserItem : EntityItem
    {
        public UserItem()
        {
            this.EntityType = EntityType.Employee;
        }

        public bool IsAdministrator { get; set; }

        public List<Permission> Permissions { get; set; } = new List<Permission>();
    }

    public static class ServerProvider
    {
        /// <summary>
        /// Holds the server used by every Shared facade and by Global.IsEnabled. It is null until
        /// assigned.
        /// </summary>
        public static IServer Server { get; set; }
    }
}

namespace PELDEBEX.Client.Access.Cache
{
    public static class Shared
    {
        public static class ContactDB
        {
            public static IList<ContactItem> ContactsFromEntity(IEntityItem parent, EntityRelationType relation)
            {
                // A null parent passes a null id through to the server.
                return ServerProvider.Server.ContactDB.ContactsFromEntity(parent?.Id);
            }

            public static ContactItem ContactFromContactId(Guid id)
            {
                return ServerProvider.Server.ContactDB.ContactFromContactId(id);
            }

            public static IList<ContactItem> GetContactsFromName(string fullName)
            {
                return ServerProvider.Server.ContactDB.GetContactsFromName(fullName);
            }

            public static void Delete(object sender, Guid id)
            {
                ServerProvider.Server.ContactDB.Delete(id);
            }

            public static void EnableDisable(object sender, IList<Guid> ids, bool ifDisable)
            {
                ServerProvider.Server.ContactDB.EnableDisable(ids, ifDisable);
            }
        }

        public static class UserDB
        {
            public static IEntityItem CurrentUser()
            {
                // Returns the server's UserItem typed as IEntityItem, so callers need a cast to
                // reach IsAdministrator and Permissions.
                return ServerProvider.Server.CurrentUser();
            }
        }
    }
}
