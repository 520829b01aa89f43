/*
 * Runs a task without the caller awaiting it and hands any exception to an optional handler.
 */
using System;
using System.Threading.Tasks;

namespace GooDocsOrganizer
{
    public static class TaskExtensions
    {
        public static async void SafeFireAndForget(this Task task,
            bool returnToCallingContext, Action<Exception> onException = null)
        {
            try
            {
                await task.ConfigureAwait(returnToCallingContext);
            }
            catch (Exception exception) when (onException != null)
            {
                onException(exception);
            }
        }
    }
}
