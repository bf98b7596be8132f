/*
 * Exposes ABTarget's protected helpers as public methods so each test can call one directly, and
 * reaches the non-public Connect by reflection.
 */
using System;
using System.Collections;
using System.Reflection;
using abMessageTargetBase;
using ABBusinessLayer;
using ABPresentationLayer;
using tsComUtils;
using tsMiddleLayer;
using tsMiddleLayerBusiness;

/// <summary>A target derived from ABTarget, whose public methods answer with ABTarget's helpers.</summary>
public class TestTarget : ABTarget
{
    /// <summary>
    /// The tests use this ProgID to find the initializer that Connect adds to the factory's
    /// Initializers.
    /// </summary>
    public string InitializerProgId
    {
        get { return PROG_ID_AB_GLOBALINITIALIZER; }
    }

    /// <summary>The step behind the licence gate, which no test passes.</summary>
    public string Connect()
    {
        // If no non-public instance Connect exists, GetMethod gives null and Invoke throws a
        // NullReferenceException.
        return (string)typeof(ABTarget).GetMethod("Connect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
    }

    public string FormatError(string message)
    {
        return _FormatErrorString(message);
    }

    public string FormatError(Exception e)
    {
        return _FormatErrorString(e);
    }

    public string Succeed(string xml)
    {
        return _CreateSuccessResponse(xml);
    }

    public string AddViews(IPicklist pickList, string filterInfoXML, ArrayList illegalStockViews)
    {
        // A fresh, empty container and an empty list are passed. svAllContacts is the default
        // view, which the "<Filter/>" case shows as both the only view and the initial view.
        return _AddViewsToPickList(pickList, new ContactContainerClass(), filterInfoXML, new ArrayList(), illegalStockViews, PicklistStockViewEnum.svAllContacts);
    }

    public string FilterByName(FilterItemCollection filters, ContactTypeEnum contactType, string name)
    {
        return _CreateFilterContactsWithName(filters, contactType, name);
    }

    public string FilterActive(FilterItemCollection filters)
    {
        return _CreateFilterActiveCompaniesAndPersons(filters);
    }

    public string LoadContacts(StringCollection contactIds)
    {
        return _LoadAndTranslateContacts(contactIds);
    }

    public IPersistentObjectIterator Iterate(ContactTypeEnum contactType)
    {
        return _GetIterator(contactType);
    }

    public PairCollection PersonPairs(string[] excludelist, object person)
    {
        // The interface is named by library and type name. The test shows the pairs are IPerson2's
        // readable properties, less those excluded.
        return _GeneratePairCollection("ABBusinessLayer", "IPerson2", excludelist, person);
    }
}
