// Stand-in for the CRM server (ServerCluster), which can't be had here: it serves the users and contacts of a JSON
// data file (stubs/data.json) from memory, as the logged-in user of that file sees them. Its licence always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.License;
using PELDEBEX.Utils.Json;

namespace Stubs
{
    public class CrmServer : IServer, IContactServer
    {
        private readonly Data mData;

        public CrmServer(string dataFile)
        {
            this.mData = JsonUtils.FromJson<Data>(File.ReadAllText(dataFile));
        }

        public IContactServer ContactDB => this;

        public UserItem CurrentUser() => this.mData.Users.First(user => user.Id == this.mData.LoginUserId);

        public bool IsLicensed(ClientFeatureType feature) => false;

        public IList<ContactItem> ContactsFromEntity(Guid? parentId) =>
            (parentId == null ? this.Visible(this.mData.LoginUserId) : this.mData.Contacts.Where(contact => contact.OwnerId == parentId)).ToList<ContactItem>();

        public ContactItem ContactFromContactId(Guid id) => this.mData.Contacts.FirstOrDefault(contact => contact.Id == id);

        public IList<ContactItem> GetContactsFromName(string fullName) =>
            this.Visible(this.mData.LoginUserId).Where(contact => string.Equals(contact.ToString(), fullName, StringComparison.OrdinalIgnoreCase)).ToList<ContactItem>();

        public IList<ContactItem> LoadAllByBirthday(Guid userId, bool ownerOnly) =>
            this.Visible(userId).Where(contact => contact.Birthday?.Month == DateTime.Today.Month && contact.Birthday?.Day == DateTime.Today.Day
                && (!ownerOnly || contact.OwnerId == userId)).ToList<ContactItem>();

        public void Delete(Guid id) => this.mData.Contacts.RemoveAll(contact => contact.Id == id);

        public void EnableDisable(IList<Guid> ids, bool ifDisable)
        {
            foreach (var contact in this.mData.Contacts.Where(contact => ids.Contains(contact.Id)))
            {
                contact.Prohibited = ifDisable;
            }
        }

        private IEnumerable<DataContact> Visible(Guid userId) =>
            this.mData.Contacts.Where(contact => contact.IfSystem || contact.Shared || contact.OwnerId == userId);

        private class Data
        {
            public Guid LoginUserId { get; set; }
            public List<UserItem> Users { get; set; }
            public List<DataContact> Contacts { get; set; }
        }

        private class DataContact : ContactItem
        {
            public bool Shared { get; set; }
        }
    }
}
