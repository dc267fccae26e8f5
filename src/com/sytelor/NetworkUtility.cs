/*
 * Reports network reachability from Application.internetReachability and checks the master server
 * with a ping coroutine. The reachability properties describe only the device's connection type
 * and prove nothing about any host; CheckConnectionToMasterServer is the check that contacts the
 * server.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 网络工具类
    /// </summary>
    public sealed class NetworkUtility
    {
        /// <summary>
        /// 主服务器IP
        /// </summary>
        public static string MASTER_SERVER_IP { get { return AppConfig.ServerHost; } }

        /// <summary>
        /// 是否已连接网络
        /// </summary>
        /// <value><c>true</c> if has network connection; otherwise, <c>false</c>.</value>
        public static bool HasNetworkConnection
        {
            get
            {
                return Application.internetReachability != NetworkReachability.NotReachable;
            }
        }

        /// <summary>
        /// 网络是否通过WiFi或有线网络连接
        /// </summary>
        /// <value><c>true</c> if is WiFi or cable network; otherwise, <c>false</c>.</value>
        public static bool IsWiFiOrCableNetwork
        {
            get
            {
                // Local-area reachability covers WiFi and wired links alike.
                return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        /// <summary>
        /// 网络是否通过蜂窝数据网络连接
        /// </summary>
        /// <value><c>true</c> if is carrier data network; otherwise, <c>false</c>.</value>
        public static bool IsCarrierDataNetwork
        {
            get
            {
                return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
            }
        }

        /// <summary>
        /// 检测与主服务器的连接状况
        /// </summary>
        public static IEnumerator CheckConnectionToMasterServer(Action<bool> callback, float timeout = 15.0f)
        {
            // Unity's Ping takes an IP address string, so AppConfig.ServerHost has to be one.
            Ping pingMasterServer = new Ping(MASTER_SERVER_IP);

            float startTime = Time.time;
            // Polls every 0.1 s until the ping finishes or the timeout passes; Time.time and
            // WaitForSeconds use scaled game time, so a time scale of zero stops the timeout.
            while (!pingMasterServer.isDone && Time.time < startTime + timeout)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // A ping that fails also completes, with a negative time.
            if (pingMasterServer.isDone && pingMasterServer.time >= 0)
            {
                // Exactly one callback fires: true for a finished ping with a non-negative time,
                // false on timeout or failure.
                if (callback != null)
                {
                    callback(true);
                }
            }
            else if (callback != null)
            {
                callback(false);
            }
        }
    }
}
