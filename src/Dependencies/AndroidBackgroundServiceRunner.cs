/*
 * Schedules a recurring Android job that runs the app's services in the background. Begin
 * registers MainSelmeLorBackgroundJob under a fixed job ID, and Stop cancels that same ID. The job
 * service starts ServiceManager's RunServices and reports completion when the returned task ends.
 */
using Android.App;
using Android.App.Job;
using Android.Content;
using SelmeLor.Dependencies;
using SelmeLor.Logging;
using SelmeLor.Services;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidBackgroundServiceRunner))]

namespace SelmeLor.Droid.Dependencies
{
    public class AndroidBackgroundServiceRunner : IBackgroundServiceRunner
    {
        /// <summary>
        /// Begin and Stop share this ID, and scheduling again with the same ID replaces the earlier
        /// job.
        /// </summary>
        private const int JOB_SERVICE_ID = 1;

        public bool Initialize() { return true; }

        public void Begin()
        {
            Context ctx = Application.Context;

            var javaClass = Java.Lang.Class.FromType(typeof(MainSelmeLorBackgroundJob));
            var serviceComponent = new ComponentName(ctx, javaClass);
            var builder = new JobInfo.Builder(JOB_SERVICE_ID, serviceComponent);

            // 3600000 ms is one hour. The job runs on any network and, because it is persisted, it
            // is kept across a device reboot.
            JobInfo jobInfo = builder.SetPeriodic(3600000).SetRequiredNetworkType(NetworkType.Any).SetPersisted(true).Build();

            var jobScheduler = (JobScheduler)Android.App.Application.Context.GetSystemService(Context.JobSchedulerService);
            int result = jobScheduler.Schedule(jobInfo);

            // Schedule returns ResultSuccess when the job is scheduled, so any other value means
            // scheduling failed.
            if (JobScheduler.ResultSuccess != result)
            {
                LogManager.LogAsError("Error scheduling job service", null);
            }
        }

        public void Stop()
        {
            var jobScheduler = (JobScheduler)Android.App.Application.Context.GetSystemService(Context.JobSchedulerService);
            jobScheduler.Cancel(JOB_SERVICE_ID);
        }
    }

    [Service(Name = "com.britelio.SelmeLor.MainSelmeLorBackgroundJob", Permission = "android.permission.BIND_JOB_SERVICE")]
    public class MainSelmeLorBackgroundJob : JobService
    {
        public override bool OnStartJob(JobParameters jobParams)
        {
            var runAllTask = ServiceManager.Instance.RunServices();
            runAllTask.ContinueWith(t => JobFinished(jobParams, false));
            // Returning true tells the system that the work continues on another thread.
            // JobFinished in the continuation then ends it, and false means it is not rescheduled.
            return true;
        }

        public override bool OnStopJob(JobParameters jobParams)
        {
            // True asks the system to reschedule the job when it is stopped early.
            return true;
        }
    }
}
