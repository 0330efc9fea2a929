/*
 * Pairs a retriever with the object it refreshes; the polling loop passes that object to both
 * retriever calls.
 */
namespace SmartCallMonitorApplication.DataAccess.DataRetrieval
{
    public class RetrievalObject
    {
        public IRetriever Retriever;
        public object ObjToUpdate;

        public RetrievalObject(IRetriever pRetriever, object pObjToUpdate)
        {
            Retriever = pRetriever;
            ObjToUpdate = pObjToUpdate;
        }
    }
}
