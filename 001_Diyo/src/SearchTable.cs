/*
 * Carries the output name and the three search switches from the command line to the table search.
 * whichTable is the only part that changes: the search clears it after printing which table it
 * found, so later searches with the same instance print nothing.
 */
namespace Diyo
{
    class SearchTable
    {
        bool   no_searching;
        bool   selected_directory_has_priority;
        bool   which_table;

        string table_name;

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
        public string tableName()
        {
            return table_name;
        }
        public SearchTable(string t, bool n, bool s, bool w)
        {
            table_name = t;
            no_searching = n;
            selected_directory_has_priority = s;
            which_table = w;
        }
        public void whichTable(bool value)
        {
            which_table = value;
        }
    }
}
