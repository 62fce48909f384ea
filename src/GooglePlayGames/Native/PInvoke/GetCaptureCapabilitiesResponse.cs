/*
 * Wraps a native capture-capabilities response handle. It reads the status and video capability
 * data through native VideoManager calls and frees the native object when disposed.
 */
using System;
using GooglePlayGames.Native.Cwrapper;

        namespace GooglePlayGames.Native.PInvoke
        {
            internal class GetCaptureCapabilitiesResponse : BaseReferenceHolder
            {
                internal GetCaptureCapabilitiesResponse(IntPtr selfPointer)
                    : base(selfPointer)
                {
                }

                protected override void CallDispose(System.Runtime.InteropServices.HandleRef selfPointer)
                {
                    // Frees the native response object through its own dispose function.
                    GooglePlayGames.Native.Cwrapper.VideoManager.VideoManager_GetCaptureCapabilitiesResponse_Dispose(SelfPtr());
                }

                internal CommonErrorStatus.ResponseStatus GetStatus()
                {
                    return GooglePlayGames.Native.Cwrapper.VideoManager.VideoManager_GetCaptureCapabilitiesResponse_GetStatus(
                        SelfPtr());
                }

                internal bool RequestSucceeded()
                {
                    // Any status above zero counts as success; zero and negative statuses count as
                    // failure.
                    return GetStatus() > 0;
                }

                internal NativeVideoCapabilities GetData()
                {
                    // The returned capabilities object wraps the pointer that the native call
                    // gives back.
                    return NativeVideoCapabilities.FromPointer(
                        GooglePlayGames.Native.Cwrapper.VideoManager.VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(
                            SelfPtr()));
                }

                internal static GetCaptureCapabilitiesResponse FromPointer(IntPtr pointer)
                {
                    // A zero pointer yields null instead of a wrapper, so callers must check the
                    // result.
                    if (pointer.Equals(IntPtr.Zero))
                    {
                        return null;
                    }
                    return new GetCaptureCapabilitiesResponse(pointer);
                }
            }
        }
