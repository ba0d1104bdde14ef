// Stand-in of the application server's scheduler: runs named tasks on System.Threading timers.
using System.Globalization;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.ServerInterfaces;
using Task = System.Threading.Tasks.Task;

namespace Host;

/// <summary>Runs each task in the session's language.</summary>
public class StandInScheduler(CultureInfo language) : IScheduler
{
    private static readonly TimeSpan Day = TimeSpan.FromDays(1);
    private readonly Dictionary<string, Timer> timers = [];

    public void ScheduleSingle(string name, Action task, string userId, Company company, string clientIp, DateTime start) =>
        Schedule(name, Wrap(task), Until(start), null);

    public void ScheduleSingle(string name, Action task, string userId, Company company, string clientIp, Time start) =>
        Schedule(name, Wrap(task), Until(start), null);

    public void ScheduleSingle(string name, Action task, string userId, Company company, string clientIp, TimeSpan timeUntilStart) =>
        Schedule(name, Wrap(task), timeUntilStart, null);

    public void ScheduleSingle(string name, Action task, string userId, Company company, string clientIp) =>
        Schedule(name, Wrap(task), TimeSpan.Zero, null);

    public void ScheduleRepeat(string name, Action task, string userId, Company company, string clientIp, DateTime start, TimeSpan delay) =>
        Schedule(name, Wrap(task), Until(start), delay);

    public void ScheduleRepeat(string name, Action task, string userId, Company company, string clientIp, Time start) =>
        Schedule(name, Wrap(task), Until(start), Day);

    public void ScheduleRepeat(string name, Action task, string userId, Company company, string clientIp, TimeSpan timeUntilStart, TimeSpan delay) =>
        Schedule(name, Wrap(task), timeUntilStart, delay);

    public void ScheduleRepeat(string name, Action task, string userId, Company company, string clientIp, TimeSpan delay) =>
        Schedule(name, Wrap(task), delay, delay);

    public void ScheduleSingle(string name, Func<Task> task, string userId, Company company, string clientIp, DateTime start) =>
        Schedule(name, task, Until(start), null);

    public void ScheduleSingle(string name, Func<Task> task, string userId, Company company, string clientIp, Time start) =>
        Schedule(name, task, Until(start), null);

    public void ScheduleSingle(string name, Func<Task> task, string userId, Company company, string clientIp, TimeSpan timeUntilStart) =>
        Schedule(name, task, timeUntilStart, null);

    public void ScheduleSingle(string name, Func<Task> task, string userId, Company company, string clientIp) =>
        Schedule(name, task, TimeSpan.Zero, null);

    public void ScheduleRepeat(string name, Func<Task> task, string userId, Company company, string clientIp, DateTime start, TimeSpan delay) =>
        Schedule(name, task, Until(start), delay);

    public void ScheduleRepeat(string name, Func<Task> task, string userId, Company company, string clientIp, Time start) =>
        Schedule(name, task, Until(start), Day);

    public void ScheduleRepeat(string name, Func<Task> task, string userId, Company company, string clientIp, TimeSpan timeUntilStart, TimeSpan delay) =>
        Schedule(name, task, timeUntilStart, delay);

    public void ScheduleRepeat(string name, Func<Task> task, string userId, Company company, string clientIp, TimeSpan delay) =>
        Schedule(name, task, delay, delay);

    public bool Exists(string name)
    {
        lock (timers) return timers.ContainsKey(name);
    }

    public void StopTask(string name)
    {
        lock (timers)
        {
            if (timers.Remove(name, out var timer))
            {
                timer.Dispose();
            }
        }
    }

    public void StopTask(string name, Action callback)
    {
        StopTask(name);
        callback();
    }

    public Task StopTaskAsync(string name)
    {
        StopTask(name);
        return Task.CompletedTask;
    }

    public void KillTask(string name) => StopTask(name);

    private static Func<Task> Wrap(Action task) => () =>
    {
        task();
        return Task.CompletedTask;
    };

    private static TimeSpan Until(DateTime start) => start > DateTime.Now ? start - DateTime.Now : TimeSpan.Zero;

    private static TimeSpan Until(Time start)
    {
        var next = DateTime.Today + start.ToDateTime().TimeOfDay;
        return Until(next < DateTime.Now ? next + Day : next);
    }

    private void Schedule(string name, Func<Task> task, TimeSpan dueTime, TimeSpan? period)
    {
        StopTask(name);
        lock (timers)
        {
            timers[name] = new Timer(_ =>
            {
                StandInServer.DeclareLanguage(language);
                if (period == null)
                {
                    StopTask(name);
                }

                task().GetAwaiter().GetResult();
            }, null, dueTime, period ?? Timeout.InfiniteTimeSpan);
        }
    }
}
