/*
 * Checks the managed wrapper around a native capture-capabilities response. A zero pointer gives
 * no wrapper. A Valid response exposes its status and data pointer. Disposing it frees the native
 * handle and blocks later reads. The failure statuses 0 and -1 report no success and no data, and
 * they are still freed when the using block ends.
 */
using System;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.Native.PInvoke;
using Xunit;

public class GooglePlayGamesTests
{
    [Fact]
    public void CaptureCapabilitiesResponseWrapsAHandleReadsItAndFreesItOnce()
    {
        Assert.Null(GetCaptureCapabilitiesResponse.FromPointer(IntPtr.Zero));

        // A non-zero capabilities pointer, which GetData must hand back unchanged.
        IntPtr capabilities = new IntPtr(0x5000);
        IntPtr valid = VideoManager.NewCaptureCapabilitiesResponse(CommonErrorStatus.ResponseStatus.Valid, capabilities);
        GetCaptureCapabilitiesResponse response = GetCaptureCapabilitiesResponse.FromPointer(valid);
        Assert.True(response.RequestSucceeded());
        Assert.Equal(capabilities, response.GetData().pointer);
        response.Dispose();
        // A second Dispose must do nothing more. IsAllocated then confirms the handle was
        // released.
        response.Dispose();
        Assert.False(VideoManager.IsAllocated(valid));
        Assert.Throws<ObjectDisposedException>(() => response.GetStatus());

        // Both of these statuses, 0 and -1, are treated as failures rather than Valid.
        foreach (int status in new[] { 0, -1 })
        {
            IntPtr failed = VideoManager.NewCaptureCapabilitiesResponse((CommonErrorStatus.ResponseStatus)status, IntPtr.Zero);
            using (GetCaptureCapabilitiesResponse failure = GetCaptureCapabilitiesResponse.FromPointer(failed))
            {
                Assert.False(failure.RequestSucceeded());
                Assert.Null(failure.GetData());
            }
            Assert.False(VideoManager.IsAllocated(failed));
        }
    }
}
