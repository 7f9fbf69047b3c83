/*
 * Keeps past search inputs in memory, one list per category, and mirrors them to a LINQ to SQL
 * database in isolated storage. The constructor loads every stored InputItem into one of four
 * lists by its InputType. Add puts new distinct text at the front of the matching list and writes
 * a row immediately, and Clear wipes both the database and the lists. The lists are exposed
 * directly, so callers see later Add calls but keep the old instances after Clear.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Security;
using Microsoft.Phone.Data.Linq;

namespace Elnodor.LBS.Components
{
    public class InputProvider
    {
        private InputDataContext m_dataContext;

        /// <summary>
        /// Set once Load has filled the lists; Load returns early when it is set, and Clear does
        /// not reset it.
        /// </summary>
        private bool m_isLoaded;

        private List<string> m_nameSearch = new List<string>();

        private List<string> m_aroundSearch = new List<string>();

        private List<string> m_busSearch = new List<string>();

        private List<string> m_stationSearch = new List<string>();

        /// <summary>
        /// constructor
        /// </summary>
        public InputProvider()
        {
            Load();
        }

        /// <summary>
        /// The input type. NameSearch
        /// </summary>
        public List<string> NameSearchInput
        {
            get { return m_nameSearch; }
        }

        /// <summary>
        /// The input type. AroundSearch
        /// </summary>
        public List<string> AroundSearchInput
        {
            get { return m_aroundSearch; }
        }

        /// <summary>
        /// The input type. BusSearch
        /// </summary>
        public List<string> BusSearchInput
        {
            get { return m_busSearch; }
        }


        /// <summary>
        /// The input type. StationSearch
        /// </summary>
        public List<string> StationSearchInput
        {
            get { return m_stationSearch; }
        }

        /// <summary>
        /// Clear input data.
        /// </summary>
        public void Clear()
        {
            // Deleting and recreating the database drops every stored row; the context is then
            // replaced with a new one opened on the default connection string.
            m_dataContext.DeleteDatabase();
            m_dataContext.CreateDatabase();


            m_dataContext.Dispose();
            m_dataContext = new InputDataContext();

            // New list instances replace the old ones, so lists obtained earlier from the
            // properties keep their entries.
            m_nameSearch = new List<string>();
            m_aroundSearch = new List<string>();
            m_busSearch = new List<string>();
            m_stationSearch = new List<string>();
        }

        /// <summary>
        /// Add a input item.
        /// </summary>
        /// <param name="strAdd"></param>
        /// <param name="inputType"></param>
        public void Add(string strAdd, InputType inputType)
        {
            switch (inputType)
            {
                case InputType.名称检索:

                    // Duplicates are checked with the list's default string equality, which is
                    // case-sensitive, so "Park" and "park" are both kept; a repeated entry is not
                    // moved to the front.
                    if (!m_nameSearch.Contains(strAdd))
                    {
                        m_nameSearch.Insert(0, strAdd);
                        m_dataContext.InputItems.InsertOnSubmit(new InputItem { Text = strAdd, InputType = inputType });
                    }
                    break;

                case InputType.周边检索:

                    if (!m_aroundSearch.Contains(strAdd))
                    {
                        m_aroundSearch.Insert(0, strAdd);
                        m_dataContext.InputItems.InsertOnSubmit(new InputItem { Text = strAdd, InputType = inputType });
                    }
                    break;
                case InputType.公交路线:

                    if (!m_busSearch.Contains(strAdd))
                    {
                        m_busSearch.Insert(0, strAdd);
                        m_dataContext.InputItems.InsertOnSubmit(new InputItem { Text = strAdd, InputType = inputType });
                    }
                    break;
                case InputType.公交站点:

                    if (!m_stationSearch.Contains(strAdd))
                    {
                        m_stationSearch.Insert(0, strAdd);
                        m_dataContext.InputItems.InsertOnSubmit(new InputItem { Text = strAdd, InputType = inputType });
                    }
                    break;

                // Any other InputType adds nothing, but SubmitChanges below still runs.
                default:
                    break;
            }

            // Each Add commits at once rather than waiting for Save.
            m_dataContext.SubmitChanges();
        }

        /// <summary>
        /// Save input data.
        /// </summary>
        public void Save()
        {
            m_dataContext.SubmitChanges();
        }

        /// <summary>
        /// Load histories if not loaded.
        /// </summary>
        private void Load()
        {
            if (m_isLoaded)
            {
                return;
            }

            // Opens the same file named by the context's default connection string.
            m_dataContext = new InputDataContext("Data Source=isostore:/InputBonjour.sdf");

            // On first run the database is created and the context reopened before querying.
            if (!m_dataContext.DatabaseExists())
            {
                m_dataContext.CreateDatabase();
                m_dataContext.Dispose();
                m_dataContext = new InputDataContext("Data Source=isostore:/InputBonjour.sdf");
            }

            // No ordering is requested, and Insert(0) below reverses the order the rows come back
            // in, so the last row returned ends up first in its list.
            var sel = from item in m_dataContext.InputItems select item;

            m_nameSearch = new List<string>();
            m_aroundSearch = new List<string>();
            m_busSearch = new List<string>();
            m_stationSearch = new List<string>();

            foreach (var item in sel)
            {
                switch (item.InputType)
                {
                    case InputType.名称检索:
                        m_nameSearch.Insert(0, item.Text);
                        break;

                    case InputType.周边检索:
                        m_aroundSearch.Insert(0, item.Text);
                        break;

                    case InputType.公交路线:
                        m_busSearch.Insert(0, item.Text);
                        break;

                    case InputType.公交站点:
                        m_stationSearch.Insert(0, item.Text);
                        break;

                    default:
                        break;
                }
            }

            m_isLoaded = true;
        }

    }
}
