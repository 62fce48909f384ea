// Stand-in for the parts of the Google Play Games plugin and its Android API bindings that the
// game's fragments name: declarations only, but for VideoManager, a managed stand-in of the native
// capture-capabilities response that the response wrapper reads and frees.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GooglePlayGames {
    public interface TokenClient { }
}

namespace GooglePlayGames.BasicApi {
    public enum CommonStatusCodes { Success = 0, Error = 13 }

    public class PlayGamesClientConfiguration { }

    public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Multiplayer {
    public class Invitation { }
}

namespace GooglePlayGames.Native.PInvoke {
    public class PlatformConfiguration { }

    // Owns a native handle and frees it once, on the first Dispose.
    public abstract class BaseReferenceHolder : IDisposable {
        IntPtr selfPointer;

        protected BaseReferenceHolder(IntPtr pointer) { selfPointer = pointer; }

        protected abstract void CallDispose(HandleRef selfPointer);

        protected HandleRef SelfPtr() {
            if (selfPointer == IntPtr.Zero) throw new ObjectDisposedException(GetType().Name);
            return new HandleRef(this, selfPointer);
        }

        public void Dispose() {
            if (selfPointer == IntPtr.Zero) return;
            CallDispose(SelfPtr());
            selfPointer = IntPtr.Zero;
        }
    }

    public class NativeVideoCapabilities {
        public readonly IntPtr pointer;

        NativeVideoCapabilities(IntPtr pointer) { this.pointer = pointer; }

        public static NativeVideoCapabilities FromPointer(IntPtr pointer) {
            return pointer == IntPtr.Zero ? null : new NativeVideoCapabilities(pointer);
        }
    }
}

namespace GooglePlayGames.Native.Cwrapper {
    public static class CommonErrorStatus {
        public enum ResponseStatus { Error = -1, Valid = 1 }
    }

    public static class VideoManager {
        class Response {
            public CommonErrorStatus.ResponseStatus status;
            public IntPtr capabilities;
        }

        static readonly Dictionary<IntPtr, Response> responses = new Dictionary<IntPtr, Response>();
        static int lastHandle;

        // What the native side hands out: a handle to a response held until it is disposed.
        public static IntPtr NewCaptureCapabilitiesResponse(CommonErrorStatus.ResponseStatus status, IntPtr capabilities) {
            IntPtr handle = new IntPtr(++lastHandle);
            responses[handle] = new Response { status = status, capabilities = capabilities };
            return handle;
        }

        public static bool IsAllocated(IntPtr handle) { return responses.ContainsKey(handle); }

        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self) {
            return responses[self.Handle].status;
        }

        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self) {
            return responses[self.Handle].capabilities;
        }

        // Freeing a handle twice is the native double free: it throws.
        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self) {
            if (!responses.Remove(self.Handle)) throw new InvalidOperationException("response freed twice");
        }
    }
}

namespace Com.Google.Android.Gms.Common.Api {
    public class Status { }

    public interface PendingResult<R> { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats {
    public class PlayerStats { }

    public class Stats_LoadPlayerStatsResultObject { }
}
