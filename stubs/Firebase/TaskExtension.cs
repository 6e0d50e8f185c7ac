// Stand-in for Firebase.Extensions: continuations on Unity's main thread. Every task here is already complete,
// so the continuation runs at once on the caller's thread, which keeps runs repeatable.
using System;
using System.Threading.Tasks;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            Complete(task);
            continuation(task);
            return Task.CompletedTask;
        }

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            Complete(task);
            continuation(task);
            return Task.CompletedTask;
        }

        static void Complete(Task task)
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
            }
        }
    }
}
