using UnityEngine;
using System;

namespace VelvoNia.Helpers
{
    public static class Logger
    {
        /// <summary>
        /// Logs an AggregateException itself, then recurses into its inner exceptions so nested
        /// aggregates are unwrapped as well.
        /// </summary>
        public static void LogException(Exception ex)
        { 
            if(ex is AggregateException)
            {
                UnityEngine.Debug.LogException(ex);
                    
                if((ex as AggregateException).InnerException != null)
                {
                    LogException((ex as AggregateException).InnerException);
                }
                
                if((ex as AggregateException).InnerExceptions != null)
                {
                    foreach(Exception exInner in (ex as AggregateException).InnerExceptions)
                    {
                        LogException(exInner);
                    }
                }
            }
            else
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Does nothing, so info messages passed here never reach the log.
        /// </summary>
        public static void LogInfo(string message)
        {
        }
    }
}
