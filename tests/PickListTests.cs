/*
 * Each case hands AddViews a views specification while svPersons is barred as a stock view, then
 * checks three things: the error code (an empty code means no error), the views added in order,
 * and which view is initial. The cases show that an unknown filtered view type gives 51 and the
 * stock view after it is still added, a barred stock view gives 52, and an element other than a
 * view gives 54.
 */
using System.Collections;
using System.Xml;
using ABPresentationLayer;
using Xunit;

public class PickListTests
{
    [Theory]
    [InlineData("<Views><FilteredView Type=\"fvPersons\" ViewName=\"People\" SortName=\"Name\"/><StockView Type=\"svCompanies\" InitialView=\"true\"/></Views>", "", "fvPersons,svCompanies", "svCompanies")]
    [InlineData("<Filter/>", "", "svAllContacts", "svAllContacts")]
    [InlineData("<Views><FilteredView Type=\"fvNone\" ViewName=\"People\" SortName=\"Name\"/><StockView Type=\"svCompanies\"/></Views>", "51", "svCompanies", null)]
    [InlineData("<Views><StockView Type=\"svPersons\"/></Views>", "52", "", null)]
    [InlineData("<Views><Group Type=\"svPersons\"/></Views>", "54", "", null)]
    public void ViewsAreAddedFromTheSpecification(string filterInfo, string errorCode, string views, string initialView)
    {
        PicklistClass pickList = new PicklistClass();
        // This list of barred views is why the svPersons case answers 52 and adds nothing.
        ArrayList illegalStockViews = new ArrayList { (int)PicklistStockViewEnum.svPersons };

        string error = new TestTarget().AddViews(pickList, filterInfo, illegalStockViews);

        if (errorCode.Length == 0)
        {
            Assert.Equal("", error);
        }
        else
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(error);
            Assert.Equal(errorCode, ((XmlElement)doc.SelectSingleNode("//Error")).GetAttribute("Code"));
        }
        Assert.Equal(views, string.Join(",", pickList.Views));
        Assert.Equal(initialView, pickList.InitialView);
    }
}
