// Stand-in for the address book's business layer: persons and companies, the initializer that a
// target adds to the factory, and a contact container that applies filter items. The stored
// contacts are a static list that the host fills; nothing is read from a database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using tsFactoryManager;
using tsMiddleLayer;
using tsMiddleLayerBusiness;

namespace ABBusinessLayer
{
    public enum ContactTypeEnum
    {
        cteCompany,
        ctePerson
    }

    public interface IABInitializer
    {
        string Client { get; set; }
    }

    public class ABInitializerClass : IABInitializer, IObjectInitializer
    {
        public string Client { get; set; }
    }

    public interface IPerson2
    {
        string ID { get; set; }
        ContactTypeEnum Type { get; }
        string Name { get; set; }
        string SortAs { get; set; }
        bool IsInactive { get; set; }
        void Load(object id);
    }

    public interface Person : IPerson2
    {
    }

    public interface ICompany
    {
        string ID { get; set; }
        ContactTypeEnum Type { get; }
        string Name { get; set; }
        string SortAs { get; set; }
        bool IsInactive { get; set; }
        void Load(object id);
    }

    public interface Company : ICompany
    {
    }

    /// <summary>A person or a company; Stored holds the address book's contacts.</summary>
    public abstract class ContactClass
    {
        public static readonly List<ContactClass> Stored = new List<ContactClass>();

        public string ID { get; set; }
        public abstract ContactTypeEnum Type { get; }
        public string Name { get; set; }
        public string SortAs { get; set; }
        public bool IsInactive { get; set; }

        /// <summary>Copies the stored contact of this ID and of this type; throws where there is none.</summary>
        public void Load(object id)
        {
            ContactClass stored = Stored.FirstOrDefault(c => Equals(c.ID, id) && c.Type == Type);
            if (stored == null)
            {
                throw new ArgumentException("No contact of type " + Type + " has the ID " + id + ".");
            }
            ID = stored.ID;
            Name = stored.Name;
            SortAs = stored.SortAs;
            IsInactive = stored.IsInactive;
        }
    }

    public class PersonClass : ContactClass, Person
    {
        public override ContactTypeEnum Type
        {
            get { return ContactTypeEnum.ctePerson; }
        }
    }

    public class CompanyClass : ContactClass, Company
    {
        public override ContactTypeEnum Type
        {
            get { return ContactTypeEnum.cteCompany; }
        }
    }

    public interface ContactContainer : IPersistentObjectSet, ISupportFiltering
    {
    }

    public class ContactContainerClass : ContactContainer
    {
        public FilterItemCollection Filter { get; set; }

        /// <summary>An iterator over the stored contacts that pass Filter (all where it is null or empty).</summary>
        public IPersistentObjectIterator Begin(out BeginEndResult result)
        {
            List<ContactClass> found = ContactClass.Stored.Where(Passes).ToList();
            result = found.Count > 0 ? BeginEndResult.berFound : BeginEndResult.berEmpty;
            return new ContactIterator(found.GetEnumerator());
        }

        /// <summary>
        /// Each item compares the property named PropertyName with Value, and the items are
        /// evaluated in the order they are added: an ejtOr item ORs its match with the result so
        /// far, any other item ANDs it.
        /// </summary>
        private bool Passes(ContactClass contact)
        {
            bool passes = true;
            foreach (FilterItem item in Filter ?? new FilterItemCollectionClass())
            {
                object value = contact.GetType().GetProperty(item.PropertyName).GetValue(contact);
                bool match = Equals(value, item.Value);
                passes = item.JoinType == FilterItemJoinType.ejtOr ? passes || match : passes && match;
            }
            return passes;
        }

        private class ContactIterator : IPersistentObjectIterator
        {
            private readonly IEnumerator contacts;

            public ContactIterator(IEnumerator contacts)
            {
                this.contacts = contacts;
            }

            public object Current
            {
                get { return contacts.Current; }
            }

            public bool MoveNext()
            {
                return contacts.MoveNext();
            }

            public void Reset()
            {
                contacts.Reset();
            }
        }
    }
}
