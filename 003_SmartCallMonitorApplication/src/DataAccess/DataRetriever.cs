/*
 * Runs one shared background thread that, about once a second, walks every registered
 * retriever/object pair and calls DataUpdate then DataRetrieved on it. The lazily created
 * singleton owns the pair list. Registering a pair starts the thread when it is not running, and
 * removing the last pair aborts it, so a later registration starts a fresh thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Threading;
using SmartCallMonitorApplication.DataAccess.DataRetrieval;

namespace SmartCallMonitorApplication.DataAccess
{
    public class DataRetriever
    {
        public static DataRetriever Instance
        {
            get
            {
                if (m_Instance == null) m_Instance = new DataRetriever();
                return m_Instance;
            }
        }

        static DataRetriever m_Instance;
        List<RetrievalObject> ObjectsToInform = new List<RetrievalObject>();
        ThreadStart m_DataUpdateThreadStart;
        Thread m_DataUpdateThread;

        /// <summary>
        /// The thread built here is never started: an unstarted thread is not alive, so the first
        /// registration replaces it with a new one.
        /// </summary>
        DataRetriever()
        {
            m_DataUpdateThreadStart = new ThreadStart(
                () =>
                    {
                        RetrievalObject lObject;
                        while (true)
                        {
                            // The count is reread on each pass, so pairs added during a sweep are
                            // picked up. A removal mid-sweep can leave the index past the end,
                            // which the catches below absorb.
                            for (int lInd = 0; lInd < ObjectsToInform.Count; lInd++)
                            {
                                try
                                {
                                    lObject = ObjectsToInform[lInd];

                                    // For each pair, DataUpdate runs before DataRetrieved on the
                                    // same object.
                                    lObject.Retriever.DataUpdate(lObject.ObjToUpdate);
                                    lObject.Retriever.DataRetrieved(lObject.ObjToUpdate);
                                }
                                catch (IndexOutOfRangeException) { }
                                catch (ArgumentOutOfRangeException) { }
                            }

                            // One second between sweeps, so each pair is refreshed about once a
                            // second.
                            Thread.Sleep(1000);
                        }
                    }
                );

            m_DataUpdateThread = new Thread(m_DataUpdateThreadStart);
            m_DataUpdateThread.IsBackground = true;
        }

        public void RegisterObjectForUpdate(IRetriever pObject, object pObjToUpdate)
        {
            RetrievalObject lRetriverObj = new RetrievalObject(pObject, pObjToUpdate);
            ObjectsToInform.Add(lRetriverObj);

            // Restarts when the thread is unstarted, finished or being aborted. After the last
            // pair's removal aborts it, the next registration gets a new Thread, since a Thread
            // cannot be started twice.
            if (!m_DataUpdateThread.IsAlive || (m_DataUpdateThread.ThreadState & (ThreadState.AbortRequested | ThreadState.Aborted)) != 0)
            {
                m_DataUpdateThread = new Thread(m_DataUpdateThreadStart);
                m_DataUpdateThread.IsBackground = true;
                m_DataUpdateThread.Start();
            }
        }

        public void DeregisterObjectForUpdate(IRetriever pObject, object pObjToUpdate)
        {
            // Matches by Equals on both members; if no pair matches, Find returns null and Remove
            // then removes nothing.
            RetrievalObject lObjToDelete = ObjectsToInform.Find((obj) => obj.Retriever.Equals(pObject) && obj.ObjToUpdate.Equals(pObjToUpdate));

            ObjectsToInform.Remove(lObjToDelete);

            // When no pairs remain, the polling thread is aborted rather than left sweeping an
            // empty list.
            if (ObjectsToInform.Count == 0)
                if (m_DataUpdateThread.IsAlive)
                    m_DataUpdateThread.Abort();
        }
    }
}
