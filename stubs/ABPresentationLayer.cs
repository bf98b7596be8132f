// Stand-in for the address book's presentation layer, a plain stand-in of the pick-list window:
// it shows nothing, and records each view added, in order, and which one is initial.
using System.Collections.Generic;
using ABBusinessLayer;

namespace ABPresentationLayer
{
    public enum PicklistStockViewEnum
    {
        svAllContacts = 1,
        svCompanies,
        svPersons
    }

    public enum PicklistFilteredViewEnum
    {
        fvCompanies = 1,
        fvPersons
    }

    public interface IPicklist
    {
        void AddStockView(PicklistStockViewEnum view, bool initialView);
        void AddFilteredView(PicklistFilteredViewEnum view, string viewName, string sortName, ContactContainer container, bool initialView);
    }

    public class PicklistClass : IPicklist
    {
        /// <summary>The name of each view type added, in order.</summary>
        public readonly List<string> Views = new List<string>();
        public string InitialView;

        public void AddStockView(PicklistStockViewEnum view, bool initialView)
        {
            Add(view.ToString(), initialView);
        }

        public void AddFilteredView(PicklistFilteredViewEnum view, string viewName, string sortName, ContactContainer container, bool initialView)
        {
            Add(view.ToString(), initialView);
        }

        private void Add(string view, bool initialView)
        {
            Views.Add(view);
            if (initialView)
            {
                InitialView = view;
            }
        }
    }
}
