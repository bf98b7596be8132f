/*
 * The tests fill the shared static contact list with two persons and a company, then drive
 * ABTarget's helpers through TestTarget. Those helpers load contacts and translate them to XML,
 * add filter items that a container then applies, iterate the contacts of one type, and list a
 * person's properties as name/value pairs. xUnit creates a new instance for each test, so the
 * constructor runs again before every test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ABBusinessLayer;
using tsComUtils;
using tsMiddleLayer;
using tsMiddleLayerBusiness;
using Xunit;

/// <summary>The tests that store contacts, in one class so that none runs beside another.</summary>
public class ContactTests
{
    private readonly TestTarget target = new TestTarget();

    public ContactTests()
    {
        // Stored is static and outlives each test, so without this clear the contacts would pile
        // up with duplicate IDs.
        ContactClass.Stored.Clear();
        ContactClass.Stored.Add(new PersonClass { ID = "P1", Name = "Ann Lee", SortAs = "Lee" });
        // P2 is inactive, so the active filter leaves it out and only P1,C1 remain.
        ContactClass.Stored.Add(new PersonClass { ID = "P2", Name = "Lee", IsInactive = true });
        ContactClass.Stored.Add(new CompanyClass { ID = "C1", Name = "Lee" });
        target.SetFactoryManager(new tsObjectFactory.FactoryClass());
    }

    /// <summary>
    /// Drains the iterator and joins the IDs with commas in stored order; an empty iterator gives
    /// "".
    /// </summary>
    private static string IdsOf(IPersistentObjectIterator iterator)
    {
        List<string> ids = new List<string>();
        while (iterator.MoveNext())
        {
            ids.Add(((ContactClass)iterator.Current).ID);
        }
        return string.Join(",", ids);
    }

    /// <summary>
    /// The BeginEndResult is ignored, and the IDs come back in Stored order, which is P1, P2, C1.
    /// </summary>
    private static string Apply(FilterItemCollection filters)
    {
        ContactContainerClass container = new ContactContainerClass { Filter = filters };
        BeginEndResult result;
        return IdsOf(container.Begin(out result));
    }

    [Fact]
    public void ContactsAreLoadedAndTranslated()
    {
        XmlDocument doc = new XmlDocument();
        // X9 matches no stored contact, and the asserts below show it yields no element.
        doc.LoadXml(target.LoadContacts(new StringCollection { "P1", "C1", "X9" }));

        Assert.Equal("Contacts", doc.DocumentElement.Name);
        Assert.Equal(new[] { "Person", "Company" }, doc.DocumentElement.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
        Assert.Equal("P1", doc.SelectSingleNode("/Contacts/Person/ID").InnerText);
        Assert.Equal("Ann Lee", doc.SelectSingleNode("/Contacts/Person/Name").InnerText);
        Assert.Equal("C1", doc.SelectSingleNode("/Contacts/Company/ID").InnerText);
        Assert.Equal("Lee", doc.SelectSingleNode("/Contacts/Company/Name").InnerText);
        Assert.Equal("<empty/>", target.LoadContacts(null));
    }

    [Fact]
    public void FiltersSelectTheirContacts()
    {
        FilterItemCollection byName = new FilterItemCollectionClass();
        // An empty answer means the filter items were added. C1 is also named Lee, but as a
        // company it is not among the results.
        Assert.Equal("", target.FilterByName(byName, ContactTypeEnum.ctePerson, "Lee"));
        Assert.Equal("P1,P2", Apply(byName));

        FilterItemCollection active = new FilterItemCollectionClass();
        Assert.Equal("", target.FilterActive(active));
        Assert.Equal("P1,C1", Apply(active));

        // An empty name adds no filter and answers an error with code 53.
        Assert.Contains("Code=\"53\"", target.FilterByName(new FilterItemCollectionClass(), ContactTypeEnum.ctePerson, ""));
    }

    [Fact]
    public void IteratorWalksTheContactsOfAType()
    {
        Assert.Equal("P1,P2", IdsOf(target.Iterate(ContactTypeEnum.ctePerson)));
    }

    [Fact]
    public void PairsAreTheReadablePropertiesButTheExcluded()
    {
        PersonClass person = new PersonClass();
        person.Load("P1");

        // SortAs is excluded, while Type stays because it is readable; ToDictionary would throw if
        // two pairs shared a name.
        Dictionary<string, object> pairs = target.PersonPairs(new[] { "SortAs" }, person).Cast<Pair>().ToDictionary(p => p.Name, p => p.Value);

        Assert.Equal(new Dictionary<string, object> { { "ID", "P1" }, { "Type", ContactTypeEnum.ctePerson }, { "Name", "Ann Lee" }, { "IsInactive", false } }, pairs);
    }
}
