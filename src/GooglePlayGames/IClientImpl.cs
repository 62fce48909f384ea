/*
 * Platform hooks the client relies on: building a platform configuration from client settings,
 * creating a token client, and fetching player stats.
 */
namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.BasicApi.Multiplayer;
    using GooglePlayGames.Native.PInvoke;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
        /// <summary>
        /// The reset flag is passed straight to the implementation, which decides what it resets.
        /// </summary>
        TokenClient CreateTokenClient(bool reset);
        /// <summary>
        /// Stats come back through the callback paired with a status code, not as a return value.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
    }
}
