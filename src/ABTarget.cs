/*
 * Receives an XML message type descriptor, checks its library-license node, converts the caller's
 * window argument to a handle, and then calls, by reflection, the public method whose name equals
 * the descriptor's message id, passing the descriptor reader. Before that call, Connect sets up
 * the injected factory manager and security object and registers an initializer, so both setters
 * must have been called before a message arrives. The protected helpers build filter collections,
 * add views to picklists, load contacts as XML using embedded style sheets, and wrap results or
 * errors in MessageResponse XML for the handler methods to return. Connect reports failure as an
 * error-response string instead of throwing.
 */
using System;
using System.Xml;
using System.Reflection;
using System.IO;
using Sage.Messaging;
using tsAuthInterfaces;
using tsObjectXmlTranslator;
using tsFactoryManager;
using tsDataConnection;
using tsMiddleLayer;
using ABPresentationLayer;
using ABBusinessLayer;
using tsMiddleLayerBusiness;
using tsComUtils;
using ABToXMLTranslator;

namespace abMessageTargetBase 
{
    /// <summary>
    /// Handler methods are found on the runtime type, so a subclass adds message handlers simply by
    /// declaring public methods named after message ids.
    /// </summary>
    public class ABTarget : IMessageTargetWithReturn, IRequireSecurity, IRequireFactoryManager, IRequireDataConnection
    {
        public ABTarget()
        {
        }
        /// <summary>
        /// XPath expressions and literal XML fragments; EMPTY_NODE is what
        /// _LoadAndTranslateContacts returns for a null id list, and the CONTACTS nodes wrap its
        /// non-null output.
        /// </summary>
        protected const string PERSON = "//Person";
        protected const string PERSONS_START_NODE = "<Persons>";
        protected const string PERSONS_END_NODE = "</Persons>";

        protected const string COMPANY = "//Company";

        protected const string EMPTY_NODE = "<empty/>";
        protected const string DELETE_RESULTS_CLOSED_NODE = "<DeleteResults/>";

        protected const string CONTACTS_START_NODE = "<Contacts>";
        protected const string CONTACTS_END_NODE = "</Contacts>";

        /// <summary>
        /// VIEWS is the XPath for the view list read by _AddViewsToPickList; STOCKVIEW and
        /// FILTEREDVIEW are the child element names it accepts, and the following strings are
        /// attribute names on those elements.
        /// </summary>
        protected const string VIEWS = "//Views";
        protected const string STOCKVIEW = "StockView";
        protected const string FILTEREDVIEW = "FilteredView";
        protected const string VIEWS_REPLACEVIEWBUTTON = "UseStaticTextForViewName";
        protected const string VIEW_TYPE = "Type";
        protected const string FILTEREDVIEW_VIEWNAME = "ViewName";
        protected const string FILTEREDVIEW_SORTNAME = "SortName";
        protected const string VIEW_INITIALVIEW = "InitialView";
        protected const string MESSAGEID = "MessageId";

        protected const string FILTER = "//Filter";
        protected const string FILTER_NAME = "Name";
        protected const string FILTER_DATA = "Data";
        protected const string SORT = "Sort";

        protected const string PICKLIST = "//PickList";
        protected const string PICKLIST_MULTIPLE = "MultiplePick";

		//Application
		protected const string PE_APPL_GUID = "{2433B266-37CD-4a36-8DF5-49A6A48F160E}";
		// AddInitalizer
		protected const string PROG_ID_AB_GLOBALINITIALIZER = "Timberline.AddressBook.ABInitializer";

		/// <summary>
		/// Used both as the factory manager's DeveloperID and, after encoding, as the security
		/// object's ClientID in Connect.
		/// </summary>
		protected const string TIMBERLINE_DEV_ID = "807568A0-5E88-4bfe-B856-C0240513767A";

		protected const string AB_APPLICATION_ID = "{5E986E7E-85A2-4f97-A009-C9A517516C2B}";
		protected const string AB_APPLICATION_ABBREVIATION = "AB";

        protected const string AB_COMPANY_CATEGORY = "{459DB7DD-ADE4-46b2-9FA9-692F46756583}";
        protected const string AB_PERSON_CATEGORY = "{1E87366E-3901-4d1a-A551-CF0DB2B8A599}";

        /// <summary>
        /// Property names used in filter items, such as Type, Name, SortAs and IsInactive in the
        /// filter builders below.
        /// </summary>
        protected const string abID = "ID";
        protected const string abTYPE = "Type";
        protected const string abCONTACT_NAME = "ContactName";
        protected const string abNAME = "Name";
        protected const string abSORT_AS = "SortAs";
        protected const string abLOCATION = "Location";
        protected const string abREGION = "Region";
        protected const string abCOMPANY_TYPE = "CompanyType";
        protected const string abTRADES = "Trades";
        protected const string abIS_ESTIMATING_VENDOR = "IsEstimatingVendor";
        protected const string abIS_INACTIVE = "IsInactive";
        protected const string abESTIMATING_SUB_NUMBER = "EstimatingSubNumber";
        protected const string abCOMPANY_ID = "CompanyID";
        protected const string abCOMPANY_SORT_AS = "CompanySortAs";
        protected const string abTRADE = "Trade";

        /// <summary>
        /// File names of style sheets embedded in this assembly; _GetStyleSheet prefixes them with
        /// the namespace to form the resource name.
        /// </summary>
        protected const string STYLE_SHEET_COMPANYTOHIERARCHY = "companytohierarchy.xsl";
        protected const string STYLE_SHEET_COMPANYFROMHIERARCHY = "companyfromhierarchy.xsl";
        protected const string STYLE_SHEET_PERSONTOHIERARCHY = "persontohierarchy.xsl";
        protected const string STYLE_SHEET_PERSONFROMHIERARCHY = "personfromhierarchy.xsl";
       
        // Error codes
        protected const int ERROR_NO_DATA_FOLDER_SPECIFIED = 50;
        /// <summary>
        /// Codes written into the Code attribute of an Error element by _FormatErrorString.
        /// </summary>
        private const int ERROR_INVALID_FILTEREDVIEW_TYPE = 51;
        private const int ERROR_INVALID_STOCKVIEW_TYPE = 52;
        private const int ERROR_INVALID_OR_MISSING_FILTER_DATA = 53;
        private const int ERROR_INVALID_VIEW_SPECIFICATION = 54;
        protected const int ERROR_INVALID_COMMAND = 55;
        protected const int ERROR_XML_INVALID_OR_MISSING_ID = 56;
        protected const int ERROR_XML_MISSING_DATA_NODE = 57;

        // Warning codes
        protected const int WARNING_USER_CANCELED = 1001;

        // Interop late bound references
        protected ISecurity securityManager = null;
        /// <summary>
        /// Injected through the interface setters and null until then; Connect,
        /// _LoadAndTranslateContacts and _GetIterator all use factoryManager.
        /// </summary>
        protected tsObjectFactory.Factory factoryManager = null;
        protected IDataConnection dataConnection = null;

        /// <summary>
        /// Set on each licensed call to ReceiveMessage before the handler runs, so handlers can
        /// parent any window they open to the caller's window.
        /// </summary>
        protected IntPtr parentHandle;

        /// <summary>
        /// Starts from an invalid-command error response and returns it unchanged when there is no
        /// license node or no public method matches the message id; a license mismatch yields the
        /// not-licensed error instead.
        /// </summary>
        string IMessageTargetWithReturn.ReceiveMessage(string xmlMsgTypeDescriptor, object pUnkObj)
        {
            // Create typedesc
            IMessageTypeDescriptorReader mtr = new MessageTypeDescriptorReader(xmlMsgTypeDescriptor);
            // Only the first LibraryLicense node is examined; any later ones are ignored.
            IMessageTypeDescriptorIterator it = mtr.Select("//LibraryLicense");
            string retval = _CreateErrorResponse(_FormatErrorString(ERROR_INVALID_COMMAND, "Command is invalid"));

            // Get to the validate license node
            if (it.MoveNext())
            {
                // Both the name and the ID attribute must match exactly, as case-sensitive string
                // comparisons.
                if (it.GetAttribute("Name") == "AddressBookTarget" && it.GetAttribute("ID") == "8826C49B-20E0-44f9-A797-0BE8C4226E1F")
                {
                    // Cast parent window
                    if (pUnkObj.GetType() == typeof(System.Int64))
                    {
                        // its a 64 bit integer, so unbox and convert it to a IntPtr
                        parentHandle = new System.IntPtr((long)pUnkObj);
                    }
                    else if (pUnkObj.GetType() == typeof(System.Int32))
                    {
                        // its a 32 bit integer, so unbox and convert it to an IntPtr
                        parentHandle = new System.IntPtr((int)pUnkObj);
                    }
                    else
                    {
                        // doubt we'll ever get here, but just in case...
                        parentHandle = (IntPtr)pUnkObj;
                    }


                    // Bring up the proper window
                    string methodName = mtr.MessageId;
                    // A handler must be a public instance method with one parameter that accepts
                    // the descriptor reader and a string return value, because the result of
                    // Invoke is cast to string.
                    object[] methodParms = new object[1];
                    methodParms[0] = mtr;
                    // GetMethod with only a name searches public members, so protected or private
                    // methods named after a message id are never called.
                    MethodInfo method = this.GetType().GetMethod(methodName);
                    // Invoke method
                    if (method != null)
                    {
                        // Connect runs only once a handler has been found; a non-empty result is
                        // an error response, which is returned without calling the handler.
                        retval = Connect();
                        if (retval == "")
                        {
                            // An exception thrown inside the handler reaches the caller wrapped in
                            // a TargetInvocationException, not as an error response.
                            retval = (string)method.Invoke(this, methodParms); 
                        }
                    }
                }
                else
                {
                    retval = _CreateErrorResponse(_FormatErrorString(-30012, "Component is not licensed for use."));
                }
            }
            return retval;
        }

        /// <summary>
        /// Stores the factory used by Connect and by every object created in the helpers; it must
        /// be called before the first message.
        /// </summary>
        public void SetFactoryManager(tsObjectFactory.Factory pFactoryManager)
        {
            factoryManager = pFactoryManager;
        }
        /// <summary>
        /// Stores the security object; Connect later casts it to IClientID.
        /// </summary>
        public void SetSecurityManager(tsAuthInterfaces.ISecurity security)
        {
            securityManager = security;
        }

        private tsObjectFactory.Factory FactoryManager
        {
            get { return factoryManager; }
        }


        /// <summary>
        /// Explicit interface implementation, so the data connection can be read or set only
        /// through an IRequireDataConnection reference.
        /// </summary>
        tsDataConnection.IDataConnection IRequireDataConnection.DataConnection
        {
            get { return dataConnection; }
            set { dataConnection = value; }
        }

        /// <summary>
        /// Returns an empty string on success. It runs for every dispatched message, so the
        /// developer id, client id and initializer are applied again on each call.
        /// </summary>
        private string Connect()
        {
            string retval = "";
            // Any exception here, such as a null manager or a failed interface cast, becomes an
            // error response whose Code is the exception's HResult.
            try
            {
                factoryManager.DeveloperID = TIMBERLINE_DEV_ID;
                // The security object must also implement IClientID; if it does not, the cast
                // throws and the catch below reports it.
                IClientID clientID = (IClientID)securityManager;
                clientID.ClientID = Sage.Security.StringEncoder.EncodeKey(TIMBERLINE_DEV_ID);

                tsFactoryManager.IFactoryManager fm = (tsFactoryManager.IFactoryManager)factoryManager;
                // The initializer comes from the factory, and its Client is set before it is
                // registered under the prog-id constant.
                ABBusinessLayer.IABInitializer abInit = (ABBusinessLayer.IABInitializer)factoryManager.CreateObjectEx(typeof(ABInitializerClass).GUID, typeof(ABBusinessLayer.IABInitializer).GUID);
                abInit.Client = PE_APPL_GUID;
                fm.AddInitializer(PROG_ID_AB_GLOBALINITIALIZER, (tsFactoryManager.IObjectInitializer)abInit);
            }
            catch (Exception ex)
            {
                retval = _CreateErrorResponse(_FormatErrorString(ex));
            }
            return retval;
        }

        // Helper functions
        protected PairCollection _GeneratePairCollection(string library, string typeName, string[] excludelist, object walkthis)
        {
            // Builds name/value pairs from the readable properties of a type found by library and
            // type name, reading each value from walkthis by late binding. For example, with
            // properties Name and ID and excludelist {"ID"}, the result holds only the Name pair.
            PairCollection pc = new PairCollectionClass();
            Type t = TypeFinder.FindType(library, typeName);

            // Properties come from the found type, not from walkthis, so walkthis must expose
            // properties with the same names; if reading one throws, the empty catch skips that
            // property.
            PropertyInfo[] properties = t.GetProperties();
            if (properties == null)
            {
                return pc;
            }
            foreach (PropertyInfo p in properties)
            {
                if (p.CanRead)
                {
                    try
                    {
                        bool doit = true;
                        // The value is read before the exclude check, so reading an excluded
                        // property that throws is also caught and skipped.
                        object data = walkthis.GetType().InvokeMember(p.Name, BindingFlags.GetProperty, null, walkthis, new object[0]);
                        if (excludelist != null)
                        {
                            foreach (string exclude in excludelist)
                            {
                                if (exclude == p.Name)
                                {
                                    doit = false;
                                    break;
                                }
                            }
                        }
                        if (doit)
                        {
                            Pair pr = new PairClass();
                            pr.Name = p.Name;
                            pr.Value = data;
                            pc.Add(pr);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return pc;
        }

        protected void _AddFilterToCollection(FilterItemCollection collection, FilterItemJoinType joinOp, string PropertyName, FilterOperation op, object Value)
        {
            FilterItem filter = new FilterItemClass();

            // The first item in a collection passes ejtNone, which leaves its join type at the
            // default rather than setting one.
            if (joinOp != FilterItemJoinType.ejtNone)
            {
                filter.JoinType = joinOp;
            }
            filter.PropertyName = PropertyName;
            filter.Operation = op;
            filter.Value = Value;

            collection.Add(filter);
        }

        /// <summary>
        /// Adds the views described in filterInfoXML to the picklist and returns an empty string or
        /// an error response. A bad view does not stop valid ones from being added, yet its error
        /// is still returned; only the last error survives. For example, a valid StockView followed
        /// by an unknown FilteredView adds the stock view and returns error 51.
        /// </summary>
        protected string _AddViewsToPickList(
            ABPresentationLayer.IPicklist pickList,
            ABBusinessLayer.ContactContainer container,
            string filterInfoXML,
            System.Collections.ArrayList illegalFilteredViews,
            System.Collections.ArrayList illegalStockViews,
            ABPresentationLayer.PicklistStockViewEnum defaultStockView
        )
        {
            // BinarySearch below needs sorted lists. The caller's ArrayLists are sorted in place
            // and must hold ints to compare with the enum values.
            illegalFilteredViews.Sort();
            illegalStockViews.Sort();

            bool haveView = false;
            string errorResponse = "";
            XmlDocument xFilterInfo = new XmlDocument();
            // With no resolver, external entities and DTDs in the filter XML are not fetched.
            xFilterInfo.XmlResolver = null;
            xFilterInfo.LoadXml(filterInfoXML);
            XmlNode views = xFilterInfo.SelectSingleNode(VIEWS);

            // If no views specified, then use the default stock view
            if (views == null || views.ChildNodes == null || views.ChildNodes.Count == 0)
            {
                // With no view list, the default stock view is added and marked as the initial
                // view.
                pickList.AddStockView(defaultStockView, true);
                haveView = true;
            }
            else // Process the view specification
            {
                foreach (XmlNode viewNode in views.ChildNodes)
                {
                    // Every child of the view list must carry a Type attribute, because its Value
                    // is read before the element name is checked.
                    string viewType = viewNode.Attributes.GetNamedItem(VIEW_TYPE).Value;
                    bool bInitialView = false;
                    try
                    {
                        // InitialView is optional; if it is missing or cannot be converted, the
                        // view is not initial.
                        bInitialView = Convert.ToBoolean(viewNode.Attributes.GetNamedItem(VIEW_INITIALVIEW).Value);
                    }
                    catch
                    {
                        // Ignore missing or poorly formed bInitialView, just use default
                    }
                    // Elements named neither FilteredView nor StockView are skipped without an
                    // error.
                    if (viewNode.Name == FILTEREDVIEW)
                    {
                        string viewName = viewNode.Attributes.GetNamedItem(FILTEREDVIEW_VIEWNAME).Value;
                        string sortName = viewNode.Attributes.GetNamedItem(FILTEREDVIEW_SORTNAME).Value;

                        // Unknown names map to -1, and the > 0 test also rejects an enum value of
                        // 0. For example, Type="Bogus" gives -1, which leads to error 51.
                        int viewTypeNum = _GetEnumValueForString(viewType, typeof(ABPresentationLayer.PicklistFilteredViewEnum));
                        // A negative BinarySearch result means the value is not in the illegal
                        // list.
                        if (viewTypeNum > 0 && illegalFilteredViews.BinarySearch(viewTypeNum) < 0)
                        {
                            pickList.AddFilteredView((ABPresentationLayer.PicklistFilteredViewEnum)viewTypeNum, viewName, sortName, container, bInitialView);
                            haveView = true;
                        }
                        else
                        {
                            errorResponse = _CreateErrorResponse(_FormatErrorString(ERROR_INVALID_FILTEREDVIEW_TYPE, "Invalid filtered view type."));
                        }
                    }
                    else if (viewNode.Name == STOCKVIEW)
                    {
                        int viewTypeNum = _GetEnumValueForString(viewType, typeof(ABPresentationLayer.PicklistStockViewEnum));
                        if (viewTypeNum > 0 && illegalStockViews.BinarySearch(viewTypeNum) < 0)
                        {
                            pickList.AddStockView((ABPresentationLayer.PicklistStockViewEnum)viewTypeNum, bInitialView);
                            haveView = true;
                        }
                        else
                        {
                            errorResponse = _CreateErrorResponse(_FormatErrorString(ERROR_INVALID_STOCKVIEW_TYPE, "Invalid stock view type."));
                        }
                    }
                }
            }

            // Error 54 is reported only when nothing was added and no more specific error was
            // recorded.
            if (!haveView && errorResponse.Length == 0)
            {
                errorResponse = _CreateErrorResponse(_FormatErrorString(ERROR_INVALID_VIEW_SPECIFICATION, "No valid view specified."));
            }
            return errorResponse;
        }

        /// <summary>
        /// Scans the type's public fields for a literal whose name matches exactly, case included,
        /// and returns its integer value. It returns -1 when there is no match or reflection
        /// throws.
        /// </summary>
        protected int _GetEnumValueForString(string name, Type enumeratedType)
        {
            int result = -1;
            try
            {
                FieldInfo[] foundFields = enumeratedType.GetFields();
                if (foundFields == null)
                {
                    return result;
                }
                foreach (FieldInfo f in foundFields)
                {
                    if (f.IsLiteral && f.Name == name)
                    {
                        // For a static literal the instance argument is ignored; Convert.ToInt32
                        // turns the boxed enum member into its underlying number.
                        result = Convert.ToInt32(f.GetValue(f));
                        break;
                    }
                }

            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Tries each id first as a person and then as a company, appending the translated XML
        /// inside Contacts tags. Ids that fail both are dropped silently, and an empty collection
        /// yields an empty Contacts element.
        /// </summary>
        protected string _LoadAndTranslateContacts(StringCollection contactIds)
        {
            if (contactIds == null)
            {
                return EMPTY_NODE;
            }

            string result = CONTACTS_START_NODE;
            Person person = null;
            Company company = null;
            ABToXMLTranslator.TranslateToXML ttoxml = null;

            foreach (string contactID in contactIds)
            {
                // Both objects are created afresh for every id, before the id's type is known, so
                // state from a failed load never carries over to the next id.
                person = (Person)factoryManager.CreateObjectEx(typeof(PersonClass).GUID, typeof(IPerson2).GUID);
                company = (Company)factoryManager.CreateObjectEx(typeof(CompanyClass).GUID, typeof(ICompany).GUID);
                ttoxml = new ABToXMLTranslator.TranslateToXML();
                bool problem = false;

                try
                {
                    person.Load(contactID);
                    // Text is appended only after translation returns, so a load or translation
                    // failure adds nothing before the company attempt.
                    result += ttoxml.PersonToXML(person, _GetStyleSheet(STYLE_SHEET_PERSONTOHIERARCHY));
                }
                catch
                {
                    problem = true;
                }
                if (problem)
                {
                    problem = false;
                    try
                    {
                        company.Load(contactID);
                        result += ttoxml.CompanyToXML(company, _GetStyleSheet(STYLE_SHEET_COMPANYTOHIERARCHY));
                    }
                    catch
                    {
                    }
                }
            }

            result += CONTACTS_END_NODE;
            return result;
        }
        /// <summary>
        /// Filters on Type equal to contactType only; it always returns an empty string, meaning no
        /// error.
        /// </summary>
        protected string _CreateFilterAllContacts(FilterItemCollection collection, ContactTypeEnum contactType)
        {
            _AddFilterToCollection(collection, FilterItemJoinType.ejtNone, abTYPE, FilterOperation.ftEqualTo, contactType);
            return "";
        }

        /// <summary>
        /// An empty name returns error 53 and adds no items to the collection.
        /// </summary>
        protected string _CreateFilterContactsWithName(FilterItemCollection filterCollection, ContactTypeEnum contactType, string name)
        {
            if (name.Length == 0)
            {
                return _CreateErrorResponse(_FormatErrorString(ERROR_INVALID_OR_MISSING_FILTER_DATA, "Invalid or missing filter data."));
            }
            // The three items are evaluated in the order they are added, as Name, then OR SortAs,
            // then AND Type, so only contacts of this type are returned.
            _AddFilterToCollection(filterCollection, FilterItemJoinType.ejtNone, abNAME, FilterOperation.ftEqualTo, name);
            _AddFilterToCollection(filterCollection, FilterItemJoinType.ejtOr, abSORT_AS, FilterOperation.ftEqualTo, name);
            _AddFilterToCollection(filterCollection, FilterItemJoinType.ejtAnd, abTYPE, FilterOperation.ftEqualTo, contactType);
            return "";
        }

        protected string _CreateFilterActiveCompaniesAndPersons(FilterItemCollection collection)
        {
            // Companies OR persons, then AND active; evaluated in the order they are added, the
            // last term applies to both types.
            _AddFilterToCollection(collection, FilterItemJoinType.ejtNone, abTYPE, FilterOperation.ftEqualTo, ContactTypeEnum.cteCompany);
            _AddFilterToCollection(collection, FilterItemJoinType.ejtOr, abTYPE, FilterOperation.ftEqualTo, ContactTypeEnum.ctePerson);
            _AddFilterToCollection(collection, FilterItemJoinType.ejtAnd, abIS_INACTIVE, FilterOperation.ftEqualTo, false);
            
            // Always succeeds; the empty string tells callers there is no error.
            return "";
        }

        /// <summary>
        /// Format an appropriate return xml for an error
        /// </summary>
        /// <param name="sXmlErrors">XML error document</param>
        /// <returns>the resulting xml string</returns>
        protected string _CreateErrorResponse(string sXmlErrors)
        {
            // Wraps the error XML in MessageResponses/MessageResponse with Status "failed" and
            // TargetId set to the runtime class name, so a subclass reports its own name. WriteRaw
            // inserts sXmlErrors unescaped, so it must already be well-formed XML.
            System.IO.StringWriter writer = new System.IO.StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(writer);
            xmlWriter.WriteStartElement("MessageResponses");
            xmlWriter.WriteStartElement("MessageResponse");
            xmlWriter.WriteStartAttribute("TargetId", "");
            xmlWriter.WriteString(this.GetType().Name);
            xmlWriter.WriteEndAttribute();
            xmlWriter.WriteStartAttribute("Status", "");
            xmlWriter.WriteString("failed");
            xmlWriter.WriteEndAttribute();

            xmlWriter.WriteRaw(sXmlErrors);

            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            return writer.ToString();
        }

        protected string _CreateSuccessResponse(string sRawXML)
        {
            // Unlike the error response, this has no MessageResponses wrapper. The raw XML is
            // parsed first, so malformed input throws XmlException, and only its document element
            // is written, which drops any XML declaration.
            System.IO.StringWriter writer = new System.IO.StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(writer);
            xmlWriter.WriteStartElement("MessageResponse");
            xmlWriter.WriteStartAttribute("TargetId", "");
            xmlWriter.WriteString(this.GetType().Name);
            xmlWriter.WriteEndAttribute();
            xmlWriter.WriteStartAttribute("Status", "");
            xmlWriter.WriteString("succeeded");
            xmlWriter.WriteEndAttribute();

            XmlDocument oDoc = new XmlDocument();
            // As in _AddViewsToPickList, external entities in the result XML are not resolved.
            oDoc.XmlResolver = null;
            oDoc.LoadXml(sRawXML);
            xmlWriter.WriteRaw(oDoc.DocumentElement.OuterXml);

            xmlWriter.WriteEndElement();
            return writer.ToString();
        }

        protected string _FormatErrorString(int nErrorCode,string sMessage)
        {
            // Produces a single element such as <Error Code="55" Message="Command is invalid" />;
            // the writer escapes special characters in the message.
            System.IO.StringWriter writer = new System.IO.StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(writer);
            // Add Error node
            xmlWriter.WriteStartElement("Error");
            xmlWriter.WriteAttributeString("Code", nErrorCode.ToString());
            xmlWriter.WriteAttributeString("Message", sMessage);
            xmlWriter.WriteEndElement();
            return writer.ToString();
        }

        protected string _FormatErrorString(string sMessage)
        {
            // Same shape as the coded form, but as an UnknownError element with no Code attribute.
            System.IO.StringWriter writer = new System.IO.StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(writer);
            // Add Error node
            xmlWriter.WriteStartElement("UnknownError");
            xmlWriter.WriteAttributeString("Message", sMessage);
            xmlWriter.WriteEndElement();
            return writer.ToString();
        }

        /// <summary>
        /// Reads HResult through reflection, public or not; if no such property is found, the code
        /// stays 0.
        /// </summary>
        protected string _FormatErrorString(Exception e)
        {
            int errorCode = 0;

            PropertyInfo[] properties = e.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            foreach (PropertyInfo p in properties)
            {
                if (p.Name == "HResult")
                {
                    errorCode = (int)p.GetValue(e, null);
                }
            }
            // The message text comes from e.Message, so, for example, a COM exception carries both
            // its HResult and its description.
            return _FormatErrorString(errorCode, e.Message);
        }

        protected string _GetStyleSheet(string styleSheetName)
        {
            // The resource name is "abMessageTargetBase." plus the file name; if no such resource
            // exists, the stream is null and the StreamReader constructor throws
            // ArgumentNullException.
            Assembly thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            using (StreamReader reader = new System.IO.StreamReader(thisAssembly.GetManifestResourceStream("abMessageTargetBase." + styleSheetName)))
            {
                return reader.ReadToEnd();
            }
        }

        protected IPersistentObjectIterator _GetIterator(ContactTypeEnum ct)
        {
            // Returns an iterator over the contacts of type ct. The container is created through
            // the factory, filtered on Type, and then started with Begin, whose result code is
            // discarded.
            FilterItemCollection filters = new FilterItemCollectionClass();
            FilterItem filterItem = new FilterItemClass();
            filterItem.PropertyName = abTYPE;
            filterItem.Operation = FilterOperation.ftEqualTo;
            filterItem.Value = ct;

            ContactContainer c = (ContactContainer)factoryManager.CreateObjectEx(typeof(ContactContainerClass).GUID, typeof(IPersistentObjectSet).GUID);
            filters.Add(filterItem);

            ISupportFiltering fltr = (ISupportFiltering)c;
            // The filter is set before Begin, so iteration covers only the matching contact type.
            fltr.Filter = filters;

            BeginEndResult r;
            return c.Begin(out r);
        }

    }
}
