/*
 * Holds the location of a help file together with an optional keyword, navigator and parameter,
 * all fixed by the chosen constructor and exposed through read-only properties. Fields that a
 * constructor does not take keep their defaults, so a keyword-only HelpInfo has a default
 * navigator and a null param. ToString lists only the path, keyword and navigator after the base
 * type name, one per line, and leaves out param and option.
 */
using System.Text;
using System.Windows.Forms;

namespace Prinenix.Windows
{
    internal class HelpInfo
    {
        public HelpInfo(string helpfilepath)
        {
            helpFilePath = helpfilepath;
        }

        public HelpInfo(string helpfilepath, string keyword)
        {
            helpFilePath = helpfilepath;
            this.keyword = keyword;
        }

        public HelpInfo(string helpfilepath, HelpNavigator navigator)
        {
            helpFilePath = helpfilepath;
            this.navigator = navigator;
        }

        public HelpInfo(string helpfilepath, HelpNavigator navigator, object param)
        {
            helpFilePath = helpfilepath;
            this.navigator = navigator;
            this.param = param;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("helpFilePath=" + helpFilePath + "\n");
            stringBuilder.Append("keyword=" + keyword + "\n");
            stringBuilder.Append("navigator=" + navigator + "\n");
            // For example, path "a.chm" with keyword "x" appends "helpFilePath=a.chm", "keyword=x"
            // and a navigator line after the base type name.
            return base.ToString() + "\n" + stringBuilder;
        }

        public string HelpFilePath
        {
            get
            {
                return helpFilePath;
            }
        }

        public string Keyword
        {
            get
            {
                return keyword;
            }
        }

        public HelpNavigator Navigator
        {
            get
            {
                return navigator;
            }
        }

        public int Option
        {
            get
            {
                return option;
            }
        }

        public object Param
        {
            get
            {
                return param;
            }
        }

        private string helpFilePath;

        private string keyword;

        private HelpNavigator navigator;

        private int option;

        private object param;
    }
}
