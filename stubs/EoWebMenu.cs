// Stand-in for the EO.Web menu control (Essential Objects), which no package registry serves.
// It binds a DataTable whose DataFields columns ("A|B|C") form the menu's levels, maps columns
// to item properties through DataBindings, keeps its items across postbacks and renders the nested menu as plain links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EO.Web
{
    /// <summary>
    /// DataBind walks each DataTable row down the DataFields levels and reuses any sibling item
    /// whose Text matches, so rows that share leading values merge into one branch. An empty value
    /// stops the walk, and the Bindings are applied to the deepest item reached. DataBind and
    /// LoadViewState both append to Items without clearing it. View state pairs the base state with
    /// nested object arrays, and RenderContents writes nested ul lists with encoded text and URLs.
    /// </summary>
    public class DataBinding
    {
        public string DataField { get; set; }
        public string Property { get; set; }
    }

    public class MenuItem
    {
        public string Text = "";
        public string NavigateUrl = "";
        public string LeftIconUrl = "";
        public bool IsSeparator;
        public List<MenuItem> SubItems = new List<MenuItem>();
    }

    public class Menu : WebControl
    {
        public Menu() : base(HtmlTextWriterTag.Div) { }

        public List<MenuItem> Items { get; } = new List<MenuItem>();
        public List<DataBinding> Bindings { get; } = new List<DataBinding>();
        public object DataSource { get; set; }
        public string DataFields { get; set; }
        public bool EnableKeyboardNavigation { get; set; }

        public override void DataBind()
        {
            DataTable table = DataSource as DataTable;
            if (table == null)
            {
                return;
            }
            string[] levels = (DataFields ?? "").Split('|');
            foreach (DataRow row in table.Rows)
            {
                List<MenuItem> siblings = Items;
                MenuItem item = null;
                foreach (string level in levels)
                {
                    string text = Convert.ToString(row[level]);
                    if (text == "")
                    {
                        break;
                    }
                    item = siblings.Find(i => i.Text == text);
                    if (item == null)
                    {
                        item = new MenuItem { Text = text };
                        siblings.Add(item);
                    }
                    siblings = item.SubItems;
                }
                if (item != null)
                {
                    Bind(item, row);
                }
            }
        }

        void Bind(MenuItem item, DataRow row)
        {
            foreach (DataBinding binding in Bindings)
            {
                string value = Convert.ToString(row[binding.DataField]);
                switch (binding.Property)
                {
                    case "NavigateUrl": item.NavigateUrl = value; break;
                    case "LeftIcon-Url": item.LeftIconUrl = value; break;
                    case "IsSeparator": item.IsSeparator = value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase); break;
                }
            }
        }

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), Save(Items));
        }

        protected override void LoadViewState(object state)
        {
            Pair pair = (Pair)state;
            base.LoadViewState(pair.First);
            Items.AddRange(Load((ArrayList)pair.Second));
        }

        static ArrayList Save(List<MenuItem> items)
        {
            ArrayList list = new ArrayList();
            foreach (MenuItem item in items)
            {
                list.Add(new object[] { item.Text, item.NavigateUrl, item.LeftIconUrl, item.IsSeparator, Save(item.SubItems) });
            }
            return list;
        }

        static List<MenuItem> Load(ArrayList list)
        {
            List<MenuItem> items = new List<MenuItem>();
            foreach (object[] o in list)
            {
                items.Add(new MenuItem { Text = (string)o[0], NavigateUrl = (string)o[1], LeftIconUrl = (string)o[2], IsSeparator = (bool)o[3], SubItems = Load((ArrayList)o[4]) });
            }
            return items;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderItems(writer, Items);
        }

        void RenderItems(HtmlTextWriter writer, List<MenuItem> items)
        {
            writer.Write("<ul>");
            foreach (MenuItem item in items)
            {
                if (item.IsSeparator)
                {
                    writer.Write("<li class=\"separator\"></li>");
                    continue;
                }
                writer.Write("<li>");
                string icon = item.LeftIconUrl == "" ? "" : "<img src=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(item.LeftIconUrl)) + "\" alt=\"\" />";
                if (item.NavigateUrl != "")
                {
                    writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(item.NavigateUrl) + "\">" + icon + HttpUtility.HtmlEncode(item.Text) + "</a>");
                }
                else
                {
                    writer.Write("<span>" + icon + HttpUtility.HtmlEncode(item.Text) + "</span>");
                }
                if (item.SubItems.Count > 0)
                {
                    RenderItems(writer, item.SubItems);
                }
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}
