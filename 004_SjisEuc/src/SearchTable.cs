/*
 * Holds the table file name and three lookup flags decided in Main, and is passed as one object to
 * StandardInput or Regulate.
 */
using System;

namespace SjisEuc
{
    class SearchTable
    {
        private bool no_searching;
        private bool selected_directory_has_priority;
        private bool which_table;
        private String table_name;

        public bool noSearching()
        {
            return no_searching;
        }

        public bool priority()
        {
            return selected_directory_has_priority;
        }

        public bool whichTable()
        {
            return which_table;
        }

        public String tableName()
        {
            return table_name;
        }

        public SearchTable(
            String t,
            bool n,
            bool s,
            bool w
            )
        {
            table_name = t;
            no_searching = n;
            selected_directory_has_priority = s;
            which_table = w;
        }

        /// <summary>
        /// Setter overload of whichTable, which makes which_table the only field here that can
        /// change after construction.
        /// </summary>
        public void whichTable(bool value)
        {
            which_table = value;
        }
    }
}
