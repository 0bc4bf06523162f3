/*
 * Keeps the startup, unload and exit bookkeeping of a mixed native and managed module in static
 * state on Module1. LoadNativeModule increments a count of initialized modules, and the unload and
 * failure paths decrement it; the path that reaches zero runs OnLastModuleUnloaded. A string held
 * through a GCHandle, whose integer value sits in a native slot, carries the message that is
 * reported when a load step throws. Exit lists start as 256-byte unmanaged blocks only when a lock
 * object exists, and ExitListCount counts how many users hold that object.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Security;
using System.Threading;
using b;

internal partial class Module1
{
    [SecuritySafeCritical]
    internal static bool CanRunExitHandlers()
    {
        // The result is true when per-process data exists but is not yet initialized, or when
        // native code exists that is not initialized and whose startup state is still
        // uninitialized; otherwise it is false.
        bool result;
        if ((HasPerProcessData() && !PerProcessInitialized) || (HasNativeCode() && !NativeInitialized && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized))
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    internal static bool GetExitFlag()
    {
        return ExitFlag;
    }
    /// <summary>
    /// Each Reset or Clear method below sets one counter or flag back to zero; with ThreadCounter
    /// at 0, OnDomainUnload does nothing.
    /// </summary>
    internal static void ResetUnloadHookCount()
    {
        ThreadCounter = 0;
    }


    internal static void ResetExitInProgress()
    {
        ExitInProgress = 0;
    }

    internal static void ClearIsInitialized()
    {
        IsInitialized = false;
    }


    internal static void ResetStartupProgress()
    {
        CurrentProgress = 0;
    }

    internal static void ResetProcessExitProgress()
    {
        PrimaryProgress = 0;
    }

    internal static void ResetRegistrationProgress()
    {
        PendingProgress = 0;
    }

    internal static void ResetAppDomainExitProgress()
    {
        AppDomainExitProgress = 0;
    }
    [SecuritySafeCritical]
    internal static unsafe void ReportDefaultAppDomainFailure(LanguageSupport* r)
    {
        // The message is stored before InitializeDefaultDomain runs, replacing any earlier text in
        // the slot.
        Module1.WriteHandleTarget((StringGcRoot*)r, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        Module1.InitializeDefaultDomain();
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void RegisterUnloadEvents(LanguageSupport* r)
    {
        // The slot text is replaced first, and then OnDomainUnload is registered as the unload
        // handler.
        Module1.WriteHandleTarget((StringGcRoot*)r, "The C++ module failed to load during registration for the unload events.\n");
        Module1.AddDomainUnloadHandler(new EventHandler(Module1.OnDomainUnload));
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        Module1._app_exit_callback();
    }

    [SecurityCritical]
    internal static unsafe int ExitCallbackHandler(void* cookie)
    {
        // PerProcessInitialized is cleared unconditionally, while _cexit and the reset of the
        // startup state run only when OwnsNativeStartup is set; clearing that flag makes a
        // repeated call skip them. The cookie argument is not read, and the method returns 0.
        Module1._exit_callback();
        Module1.PerProcessInitialized = false;
        if (Module1.OwnsNativeStartup)
        {
            Module1._cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            Module1.OwnsNativeStartup = false;
        }
        Module1.NativeInitialized = false;
        return 0;
    }
    [SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), PrePrepareMethod]
    internal static void OnDomainUnload(object A_0, EventArgs A_1)
    {
        // The Interlocked.Exchange lets only the first caller that moves ExitInProgress from 0 to
        // 1 proceed, so later unload events run no callbacks.
        if (Module1.ThreadCounter != 0 && Interlocked.Exchange(ref Module1.ExitInProgress, 1) == 0)
        {
            // The count is decremented before the exit callback runs, and only the call that
            // brings it to zero (for example 1 becomes 0) runs OnLastModuleUnloaded.
            bool flag = Interlocked.Decrement(ref Module1.InitializedModuleCount) == 0;
            Module1.RunAppExitCallback();
            if (flag)
            {
                Module1.OnLastModuleUnloaded();
            }
        }
    }

    [SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), DebuggerStepThrough]
    internal static unsafe void ReleaseOnFailure(LanguageSupport* r, Exception innerException)
    {
        try
        {
            // This undoes the increment made in LoadNativeModule, in the same order that
            // OnDomainUnload uses.
            bool isLastModule = Interlocked.Decrement(ref Module1.InitializedModuleCount) == 0;
            Module1.RunAppExitCallback();
            if (isLastModule)
            {
                Module1.OnLastModuleUnloaded();
            }
        }
        catch (Exception value)
        {
            // If the cleanup itself throws, both the original load exception and the new exception
            // go to ThrowNestedException.
            Module1.ThrowNestedException(innerException, value);
        }
    }

    [SecurityCritical]
    internal static unsafe LanguageSupport* InitializeHandleSlot(LanguageSupport* r)
    {
        Module1.AllocateGcHandle((StringGcRoot*)r);
        return r;
    }

    [SecurityCritical]
    internal static unsafe void DisposeHandleSlot(LanguageSupport* r)
    {
        Module1.FreeGcHandle((StringGcRoot*)r);
    }
    [SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), DebuggerStepThrough]
    internal static unsafe void LoadNativeModule(LanguageSupport* r)
    {

        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The failure text is written before any work starts, so the catch can read it back
            // from the slot and pass it to ThrowModuleLoadException.
            Module1.WriteHandleTarget((StringGcRoot*)r, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment sits in the finally of an empty try inside a constrained region, so a
            // thread abort cannot land between the increment and setting flag; flag then tells the
            // catch whether ReleaseOnFailure must undo it.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref Module1.InitializedModuleCount);
                flag = true;
            }
            Module1.RunModuleInitialization(r);
        }
        catch (Exception value)
        {
            if (flag)
            {
                Module1.ReleaseOnFailure(r, value);
            }
            Module1.ThrowModuleLoadException(Module1.ReadHandleTarget((StringGcRoot*)r), value);
        }
    }
    [SecuritySafeCritical]
    internal static unsafe string ReadHandleTarget(StringGcRoot* r)
    {
        // The first 8 bytes of the slot hold a GCHandle as an integer, so the slot must have been
        // filled by AllocateGcHandle and not yet freed.
        IntPtr handle = new IntPtr(*(long*)r);
        GCHandle gcHandle = (GCHandle)handle;
        return (string)gcHandle.Target;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe StringGcRoot* WriteHandleTarget(StringGcRoot* r, string t)
    {
        IntPtr handle = new IntPtr(*(long*)r);
        GCHandle gcHandle = (GCHandle)handle;
        // Only the handle's target changes; the slot keeps the same handle value.
        gcHandle.Target = t;
        return r;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void FreeGcHandle(StringGcRoot* r)
    {
        IntPtr handle = new IntPtr(*(long*)r);
        GCHandle gcHandle = (GCHandle)handle;
        // The slot is zeroed after Free, so it no longer holds the freed handle's value.
        gcHandle.Free();
        *(long*)r = 0L;
    }
    [SecuritySafeCritical, DebuggerStepThrough]
    internal static unsafe StringGcRoot* AllocateGcHandle(StringGcRoot* r)
    {
        // The handle starts with a null target, and WriteHandleTarget sets the string later.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)r = (long)intPtr;
        return r;
    }
    [SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void __ehvec_dtor(void* ptr, ulong size, int count, delegate* <void*, void> destructor)
    {
        // The int count is widened to ulong and passed on to the ulong overload.
        Module1.__ehvec_dtor(ptr, size, (ulong)count, destructor);
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe ValueType GetCookieObject()
    {
        // When a handle pointer is stored, the GCHandle is rebuilt from it and returned boxed;
        // otherwise the result is null.
        if (Module1.ExitCookieHandle != null)
        {
            IntPtr value = new IntPtr(Module1.ExitCookieHandle);
            return (ValueType)GCHandle.FromIntPtr(value);
        }
        return null;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void SetCookieObject(object value)
    {
        // The stored handle pointer is cleared before the new value is passed to
        // StoreCookieObject.
        Module1.ExitCookieHandle = null;
        Module1.StoreCookieObject(value);
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static bool HasCookieObject()
    {
        bool result;
        // The result is true exactly when GetLockObject returns a non-null object.
        if (Module1.GetLockObject() != null)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static void IncrementLockDepth()
    {
        // The first caller, when no lock object exists, creates one and restarts the depth at 0;
        // each call then adds one, so three calls give a depth of 3.
        if (!Module1.HasCookieObject())
        {
            Module1.SetCookieObject(new object());
            Module1.ExitListCount = 0;
        }
        Module1.ExitListCount++;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static void DecrementLockDepth()
    {
        // The lock object is cleared only when the depth falls back to zero, so every decrement
        // must pair with an earlier IncrementLockDepth.
        Module1.ExitListCount--;
        if (Module1.ExitListCount == 0)
        {
            Module1.ClearLockObject();
        }
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static void EnterCookieLock()
    {
        // With no lock object this passes null, which Monitor.Enter rejects with
        // ArgumentNullException.
        Monitor.Enter(Module1.GetLockObject());
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static void ExitCookieLock()
    {
        Monitor.Exit(Module1.GetLockObject());
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static bool TryEnterCookieLock()
    {
        // A true result means the monitor is now held and must be released through ExitCookieLock
        // or TryExitCookieLock.
        bool result = false;
        if (Module1.HasCookieObject())
        {
            Module1.EnterCookieLock();
            result = true;
        }
        return result;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static bool TryExitCookieLock()
    {
        bool result = false;
        if (Module1.HasCookieObject())
        {
            Module1.ExitCookieLock();
            result = true;
        }
        return result;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static bool EnsureCookieObject()
    {
        // This raises the depth, creating the lock object if needed, and then reports whether the
        // object exists.
        Module1.IncrementLockDepth();
        return Module1.HasCookieObject();
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static void ReleaseLock()
    {
        Module1.DecrementLockDepth();
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        // The lists are set up only when the lock object exists; otherwise nothing is allocated
        // and 0 is returned.
        if (Module1.EnsureCookieObject() == flag)
        {
            // The 256 bytes give 32 slots of 8 bytes each, matching the size of 32 recorded below;
            // begin and end start at the same pointer returned by EncodePointer.
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            void* ptr = Module1.EncodePointer(intPtr.ToPointer());
            Module1.ProcessOnExitBegin = (delegate*<void>*)ptr;
            Module1.ProcessOnExitEnd = Module1.ProcessOnExitBegin;
            Module1.ProcessExitListSize = 32uL;
            result = 1;
        }
        return result;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        bool flag = true;
        // This is the same setup for the app-domain list, but the method returns 1 even when no
        // lock object exists and nothing is allocated.
        if (Module1.EnsureCookieObject() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            void* ptr = Module1.EncodePointer(intPtr.ToPointer());
            Module1.__onexitbegin_app_domain = (delegate*<void>*)ptr;
            Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
            Module1.__exit_list_size_app_domain = 32uL;
        }
        return 1;
    }
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        ModuleHandle result = typeof(ThisModule).Module.ModuleHandle;
        return result;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        // The numeric value of the pointer is used as an int metadata token, which is resolved
        // against this module, and the function pointer of the resolved method is returned.
        IntPtr ptr = Module1.GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
        return (delegate*<void*>)ptr.ToPointer();
    }
}

namespace std
{
    /// <summary>
    /// This is a native layout of 16 bytes; Destroy passes its address to __ExceptionPtrDestroy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
    internal struct exception_ptr
    {
        private long storage;

        [SpecialName]
        public static unsafe void Destroy(exception_ptr* ptr)
        {
            Module1.__ExceptionPtrDestroy((void*)ptr);
        }
    }
}
