using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Logic;

namespace Cysaria.Tasman.Api.ServerInterfaces
{
    /// <summary>
    /// Allows an Api to schedule server tasks that will be completed when the time is satisfied.
    /// </summary>
    public interface IScheduler : IApiSingleInstance
    {
        /// <summary>
        /// Schedules a task that should wait until a perticular date before it runs.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="start">The <see cref="DateTime"/> representing when the task should start.</param>
        void ScheduleSingle(string name, Action task, string userId, Company company, string clientIp, DateTime start);
        
        /// <summary>
        /// Schedules a task that should wait until a perticular date before it runs.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="start">The time when the task should start.</param>
        void ScheduleSingle(string name, Action task, string userId, Company company, string clientIp, Time start);
        
        /// <summary>
        /// Schedules a task that should wait a period of time before it runs.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="timeUntilStart">The amount of time after which the task should run.</param>
        void ScheduleSingle(string name, Action task, string userId, Company company, string clientIp, TimeSpan timeUntilStart);
        
        /// <summary>
        /// Schedules a task that should run immediately.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        void ScheduleSingle(string name, Action task, string userId, Company company, string clientIp);
        
        /// <summary>
        /// Schedules a task that should wait until a perticular date before it runs, then repeat with a period.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="start">The <see cref="DateTime"/> representing when the task should start.</param>
        /// <param name="delay">The amout of time between each repeat.</param>
        void ScheduleRepeat(string name, Action task, string userId, Company company, string clientIp, DateTime start, TimeSpan delay);
        
        /// <summary>
        /// Schedules a task that should wait until a perticular time before it runs, then repeat.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="start">The time when the task should start.</param>
        void ScheduleRepeat(string name, Action task, string userId, Company company, string clientIp, Time start);
        
        /// <summary>
        /// Schedules a task that should wait a period of time before it runs, then repeat with a peroid.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="timeUntilStart">The amout of time after which the task should run.</param>
        /// <param name="delay">The amout of time between each repeat.</param>
        void ScheduleRepeat(string name, Action task, string userId, Company company, string clientIp, TimeSpan timeUntilStart, TimeSpan delay);
        
        /// <summary>
        /// Schedules a task that should wait until a perticular date before it runs, then repeat with a period.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="delay">The amout of time between each repeat.</param>
        void ScheduleRepeat(string name, Action task, string userId, Company company, string clientIp, TimeSpan delay);
        
        /// <summary>
        /// Schedules a task that should wait until a perticular date before it runs.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="start">The <see cref="DateTime"/> representing when the task should start.</param>
        void ScheduleSingle(string name, Func<Task> task, string userId, Company company, string clientIp, DateTime start);
        
        /// <summary>
        /// Schedules a task that should wait until a perticular date before it runs.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="start">The time when the task should start.</param>
        void ScheduleSingle(string name, Func<Task> task, string userId, Company company, string clientIp, Time start);
        
        /// <summary>
        /// Schedules a task that should wait a period of time before it runs.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="timeUntilStart">The amount of time after which the task should run.</param>
        void ScheduleSingle(string name, Func<Task> task, string userId, Company company, string clientIp, TimeSpan timeUntilStart);
        
        /// <summary>
        /// Schedules a task that should run immediately.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        void ScheduleSingle(string name, Func<Task> task, string userId, Company company, string clientIp);
        
        /// <summary>
        /// Schedules a task that should wait until a perticular date before it runs, then repeat with a period.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="start">The <see cref="DateTime"/> representing when the task should start.</param>
        /// <param name="delay">The amout of time between each repeat.</param>
        void ScheduleRepeat(string name, Func<Task> task, string userId, Company company, string clientIp, DateTime start, TimeSpan delay);
        
        /// <summary>
        /// Schedules a task that should wait until a perticular time before it runs, then repeat.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="start">The time when the task should start.</param>
        void ScheduleRepeat(string name, Func<Task> task, string userId, Company company, string clientIp, Time start);
        
        /// <summary>
        /// Schedules a task that should wait a period of time before it runs, then repeat with a peroid.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="timeUntilStart">The amout of time after which the task should run.</param>
        /// <param name="delay">The amout of time between each repeat.</param>
        void ScheduleRepeat(string name, Func<Task> task, string userId, Company company, string clientIp, TimeSpan timeUntilStart, TimeSpan delay);
        
        /// <summary>
        /// Schedules a task that should wait until a perticular date before it runs, then repeat with a perioud.
        /// </summary>
        /// <param name="name">The unique name of the task.</param>
        /// <param name="task">The task itself.</param>
        /// <param name="userId"> The userId of the user who triggered the task.</param>
        /// <param name="company">The company the user was in when they triggered the task.</param>
        /// <param name="clientIp">The IP address of the user who triggered the task.</param>
        /// <param name="delay">The amout of time between each repeat.</param>
        void ScheduleRepeat(string name, Func<Task> task, string userId, Company company, string clientIp, TimeSpan delay);
        
        /// <summary>
        /// Returns if a task of a given name exists.
        /// </summary>
        /// <param name="name">The name of the task.</param>
        /// <returns>True if the task exists, false otherwise.</returns>
        bool Exists(string name);
        
        /// <summary>
        /// Halts a running task. Note that behavior around halting tasks is not immediate. Those that do overload this should ALWAYS explain their nuances.
        /// </summary>
        /// <param name="name">The name of the task to halt.</param>
        void StopTask(string name);
        
        /// <summary>
        /// Halts a running task. Note that behavior around halting tasks is not immediate. Those that do overload this should ALWAYS explain their nuances.
        /// </summary>
        /// <param name="name">The name of the task to halt.</param>
        /// <param name="callback">A function whose callback will occur immediately after the task has stopped.</param>
        void StopTask(string name, Action callback);
        
        /// <summary>
        /// Halts a current task. 
        /// </summary>
        /// <param name="name">The name of the task to halt.</param>
        /// <returns>A Task that will not stop blocking until the task has, in fact, reliably completed its halt.</returns>
        Task StopTaskAsync(string name);
        
        /// <summary>
        /// Suddenly stops a task WITHOUT WARNING. Note that behavior around killing tasks is not immediate. Those that do overload this should ALWAYS explain their nuances.
        /// </summary>
        /// <param name="name">The name of the task to kill.</param>
        void KillTask(string name);
    }
}
