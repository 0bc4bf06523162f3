/*
 * Keeps one process-wide set of modules and calls LedFlash on each of them from a background loop
 * every cycle while the module's flag stays true. The single instance is created lazily with a
 * cycle of 30000 ms. The first AddModule starts the loop, and Dispose cancels it. Each flag holds
 * the latest LedFlash result, so a module that returns false or throws is skipped in later cycles.
 * Such a module stays registered until RemoveModule takes it out and returns that last result.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class CyclicLedFlashManager : ICyclicLedFlashManager, IDisposable
    {
        private static readonly Lazy<ICyclicLedFlashManager> _instance = new Lazy<ICyclicLedFlashManager>(() =>
        {
            return new CyclicLedFlashManager(30000);
        });

        /// <summary>
        /// Maps each module to its current flag: true means it is still flashed each cycle, false
        /// means the last call failed.
        /// </summary>
        private IDictionary<IModule, bool> _modulesToCall = new ConcurrentDictionary<IModule, bool>();

        private int _cycleTime;

        public static ICyclicLedFlashManager Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        private CancellationTokenSource _timerTokenSource = new CancellationTokenSource();
        private Task _timerTask;
        private readonly object _timerLock = new object();

        private CyclicLedFlashManager(int cycleTime)
        {
            _cycleTime = cycleTime;
        }

        public void Dispose()
        {
            _timerTokenSource.Cancel();
        }

        private void ExecuteFunction()
        {
            // The keys are copied first, so adding or removing modules during a pass does not
            // change this iteration. If a key is removed meanwhile, the indexer throws, the catch
            // absorbs it, and the TryUpdate there finds no key and changes nothing.
            foreach (IModule module in _modulesToCall.Keys.ToArray())
            {
                try
                {
                    // TryUpdate stores a new value only while the flag still equals true. The
                    // LedFlash result therefore becomes the new flag, and an exception from
                    // LedFlash sets the flag to false the same way.
                    if (_modulesToCall[module])
                    {
                        ((ConcurrentDictionary<IModule, bool>)_modulesToCall).TryUpdate(module, module.LedFlash(), true);
                    }
                }
                catch
                {
                    ((ConcurrentDictionary<IModule, bool>)_modulesToCall).TryUpdate(module, false, true);
                }
            }
        }

        public void AddModule(IModule module)
        {
            if (!_modulesToCall.ContainsKey(module))
            {
                _modulesToCall.Add(module, true);
            }

            // The lock lets only one background loop start, even when several callers add modules
            // at once. Later calls find _timerTask set and only register their module.
            lock (_timerLock)
            {
                if (_timerTask == null)
                {
                    _timerTask = Task.Run(() =>
                    {
                        while (!_timerTokenSource.Token.IsCancellationRequested)
                        {
                            // The wait returns early when the token is cancelled. The loop
                            // condition then ends the loop after the current pass.
                            _timerTokenSource.Token.WaitHandle.WaitOne(_cycleTime);

                            ExecuteFunction();
                        }
                    }, _timerTokenSource.Token);
                }
            }
        }

        /// <summary>
        /// Returns the module's last flag, or false if the module was not registered.
        /// </summary>
        public bool RemoveModule(IModule module)
        {
            bool lastStatus = false;

            if (_modulesToCall.ContainsKey(module))
            {
                lastStatus = _modulesToCall[module];
                _modulesToCall.Remove(module);
            }

            return lastStatus;
        }
    }
}
