/*
 * Supplies the SqlText index statement as this query's command text; its empty BindParameters adds
 * no parameters, unlike ParameterizedQuery.
 */
namespace Storage
{
    public class IndexQuery : Batches.QueryBase
    {
        protected override void BindParameters()
        {
        }

        protected override string CommandText
        {
            get { return SqlText.IndexCommand(); }
        }
    }
}
