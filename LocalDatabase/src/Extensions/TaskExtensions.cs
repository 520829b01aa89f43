using System;
using System.Threading.Tasks;

namespace LocalDatabase.Extensions
{
	public static class TaskExtensions
	{
		/// <summary>
		/// Safely execute the Task without waiting for it to complete before moving to the next line of code; commonly known as "Fire And Forget".
		/// </summary>
		/// <param name="task">The task which will be executed</param>
		/// <param name="returnToCallingContext"><see langword="true"/> to attempt to marshal the continuation back to the original context captured; otherwise, <see langword="false" />.</param>
		/// <param name="onException">An <see cref="Action"/> to perform when an exception is thrown during the execution of the <paramref name="task"/>.</param>
		public static async void SafeFireAndForget(this Task task, bool returnToCallingContext, Action<Exception> onException = null)
		{
			// An async void method cannot be awaited, so errors must be handled inside it.
			try
			{
				await task.ConfigureAwait(returnToCallingContext);
			}
			catch (Exception ex) when (onException != null)
			{
				onException(ex);
			}
		}
	}
}
