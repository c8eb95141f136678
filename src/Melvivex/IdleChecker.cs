/*
 * Runs a background thread that raises OnIdleAlert once the time since CheckStartTime exceeds
 * AlertTimeSeconds, then ends. Start clears the stop flag, stamps the start time and launches
 * IdleCheckThread, which polls every WaitTimeMs. Stop sets the flag, sleeps two intervals, joins
 * the thread unless called from it, and drops handlers. _lock_object guards the start time,
 * threshold and Checking, while _endreq_lock_object guards only the stop flag. Assigning
 * CheckStartTime while running pushes the alert back.
 */
using System;
using System.Linq;
using System.Threading;

namespace Melvivex
{
    /// <summary>
    /// 無操作時間監視クラス
    /// </summary>
    /// <remarks>
    /// 使用例
    ///		idle_checker.OnIdleAlert += new Melvivex.IdleChecker.IdleAlertDelegate(本クラスのイベントハンドラ);
    ///		idle_checker.WaitTimeMs = sleep_time_ms;
    ///		idle_checker.AlertTimeSeconds = alert_time_sec;
    ///		idle_checker.Start();
    /// </remarks>
    public class IdleChecker : IDisposable
    {
        /// <summary>
        /// Handlers receive the checker as sender and the elapsed seconds in e.TimeSec.
        /// </summary>
        public delegate void IdleAlertDelegate(System.Object sender, IdleCheckerEventArgs e);

        /// <summary>
        /// Invoked on the checker thread, not the thread that called Start, and at most once per
        /// Start.
        /// </summary>
        public event IdleAlertDelegate OnIdleAlert;

        /// <summary>
        /// Holds the thread of the latest Start; the worker compares it with Thread.CurrentThread
        /// to learn whether a newer Start replaced it.
        /// </summary>
        private Thread _check_thread;
        private Object _lock_object = new Object();
        private DateTime _check_start_time;
        private double _alert_time_seocnds;
        /// <summary>
        /// The stop flag has its own lock, so polling it does not contend with readers of the other
        /// properties.
        /// </summary>
        private Object _endreq_lock_object = new Object();
        private bool _end_req;
        public DateTime CheckStartTime
        {
            get
            {
                DateTime val;
                lock (_lock_object)
                {
                    val = this._check_start_time;
                }
                return val;
            }
            set
            {
                lock (_lock_object)
                {
                    this._check_start_time = value;
                }
            }
        }

        public double AlertTimeSeconds
        {
            get
            {
                double val;
                lock (_lock_object)
                {
                    val = this._alert_time_seocnds;
                }
                return val;
            }
            set
            {
                lock (_lock_object)
                {
                    this._alert_time_seocnds = value;
                }
            }
        }

        protected bool EndRequest
        {
            get
            {
                bool val;
                lock (_endreq_lock_object)
                {
                    val = _end_req;
                }

                return val;
            }

            set {
                lock (_endreq_lock_object)
                {
                    _end_req = value;
                }
            }
        }

        /// <summary>
        /// Poll interval, 200 ms unless changed; read without a lock, so a new value applies at the
        /// next sleep and to Stop's wait.
        /// </summary>
        private int _wait_time_ms;
        public int WaitTimeMs
        {
            get
            {
                return this._wait_time_ms;
            }
            set
            {
                this._wait_time_ms = value;
            }
        }

        private bool _checking;
        public bool Checking
        {
            get
            {
                bool val;
                lock (_lock_object)
                {
                    val = this._checking;
                }
                return val;
            }
            protected set
            {
                lock (_lock_object)
                {
                    this._checking = value;
                }
            }
        }

        public IdleChecker()
        {
            this.WaitTimeMs = 200;
        }

        ~IdleChecker()
        {
            Dispose(false);
        }

        private bool _disposed;
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the first call can stop a running check; the disposing argument is not used.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (this.Checking)
                {
                    Stop();
                }
                this._disposed = true;
            }
        }

        public bool Start()
        {
            this.EndRequest = false;
            // Idle time is measured from this moment.
            this.CheckStartTime = DateTime.Now;

            _check_thread = new Thread(new ThreadStart(IdleCheckThread));
            if (_check_thread == null)
            {
                return false;
            }

            // Set before the thread runs, so a Dispose right after Start still stops it.
            this.Checking = true;
            // From here the worker owns the loop; Start returns without waiting for the first
            // check.
            _check_thread.Start();
            return true;
        }

        public void Stop()
        {
            // The worker sees this at its next loop test, after at most one WaitTimeMs sleep.
            this.EndRequest = true;

            //「Thread.Sleep()」を使っているので念のため余分に待つ
            Thread.Sleep(this.WaitTimeMs * 2);
            // An alert handler runs on the checker thread itself, which cannot wait for itself.
            if (_check_thread != null && _check_thread != Thread.CurrentThread)
            {
                _check_thread.Join();
            }
            // Clears all handlers, so a later Start needs them added again.
            this.OnIdleAlert = null;
        }

        private void IdleCheckThread()
        {
            this.Checking = true;
            try
            {
                while (!this.EndRequest)
                {
                    DateTime dtNow = DateTime.Now;
                    Program.InfoLog("IdleCheckThread", "time_sp_sec={0:F3} this.AlertTimeSeconds={1}", ((dtNow - CheckStartTime).TotalSeconds), this.AlertTimeSeconds);
                    // Example: with AlertTimeSeconds 60 and WaitTimeMs 200, the alert fires on the
                    // first poll past 60 s, up to about 0.2 s late.
                    if ((dtNow - CheckStartTime).TotalSeconds > this.AlertTimeSeconds)
                    {
                        IdleCheckerEventArgs e = new IdleCheckerEventArgs();
                        e.TimeSec = (dtNow - CheckStartTime).TotalSeconds;
                        if (this.OnIdleAlert != null)
                        {
                            OnIdleAlert(this, e);
                        }
                        // Leaves the loop so the alert is not repeated; a new Start is needed to
                        // watch again.
                        break;
                    }

                    Thread.Sleep(this.WaitTimeMs);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including any thrown by a handler, are logged and end this thread's
                // watch.
                Program.ExceptionLog("IdleCheckThread", ex, "");
            }

            // Handlers must be added again before the next Start. A Start made meanwhile (by the
            // alert handler) has its own thread, whose handlers and state stay.
            if (_check_thread == Thread.CurrentThread)
            {
                this.OnIdleAlert = null;
                this.Checking = false;
            }
        }
    }
}
