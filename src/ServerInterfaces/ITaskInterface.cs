namespace Cysaria.Tasman.Api.ServerInterfaces
{
    /// <summary>
    /// Provides an interface to the task engine, so that APIs may lock, wait for, and otherwise create tasks.
    /// </summary>
    public interface ITaskInterface : IApiSingleInstance
    {
        /// <summary>
        /// Updates the task text and progress.
        /// </summary>
        /// <param name="text">The text that will be displayed for the task.</param>
        /// <param name="progress">The progress percentage.</param>
        void Update(string text, decimal progress);

        /// <summary>
        /// Creates a new synchronous named task of a given code Action. If a task with this name already exists, canceling it and then recreating it.
        /// The code given will be queued, and will not run until it reaches the top of the queue (so there is no guarantee as to when it will actually run).
        /// </summary>
        /// <param name="name">The name of the task to start.</param>
        /// <param name="code">The task to run.</param>
        void Create(string name, Action code);
        
        /// <summary>
        /// Creates a new asynchronous named task of a given code Action. If a task with this name already exists, canceling it and then recreating it.
        /// The code given will be queued, and will not run until it reaches the top of the queue (so there is no guarantee as to when it will actually run).
        /// </summary>
        /// <param name="name">The name of the task to start.</param>
        /// <param name="code">The task to run</param>
        void Create(string name, Func<Task> code);
        
        /// <summary>
        /// Creates a new synchronous named task of a given code Action. If a task with this name already exists, canceling it and then recreating it.
        /// The code given will be queued, and will not run until it reaches the top of the queue (so there is no guarantee as to when it will actually run).
        /// This will run in a background thread, which means that if this method is called from a thread with a semaphore then the task will not run on the same semaphore.
        /// </summary>
        /// <param name="name">The name of the task to start.</param>
        /// <param name="code">The task to run.</param>
        /// <returns>A Task representing its an awaiter for the background triggering: not the task's completion itself.</returns>
        Task CreateBackground(string name, Action code);
    }
}
