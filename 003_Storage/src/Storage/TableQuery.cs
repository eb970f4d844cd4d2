/*
 * Supplies the SqlText table statement as this query's command text; its empty BindParameters adds
 * no parameters, unlike ParameterizedQuery.
 */
namespace Storage
{
    public class TableQuery : Batches.QueryBase
    {
        protected override void BindParameters()
        {
        }

        protected override string CommandText
        {
            get { return SqlText.TableCommand(); }
        }
    }
}
