namespace SmartCallMonitorApplication.DataAccess.DataRetrieval
{
    /// <summary>
    /// IRetriever defines all GetData methods. 
    /// </summary>
    public interface IRetriever
    {
        /// <summary>
        /// The data retrieved.
        /// </summary>
        /// <param name="pObjToUpdate">The p obj to update.</param>
        void DataRetrieved(object pObjToUpdate);

        /// <summary>
        /// The data update.
        /// </summary>
        /// <param name="pObjToUpdate">The p obj to update.</param>
        void DataUpdate(object pObjToUpdate);
    }
}
