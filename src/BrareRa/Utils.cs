/*
 * Static helpers shared across the game. The server addresses fall back to environment variables
 * until a value is set. Local save strings are wrapped in AES a chosen number of times and
 * unwrapped the same number. Screenshots are captured and saved for sharing, and
 * StartCaptureScreen records shareImagePath, which Shared later logs along with the platform it
 * stores.
 */
using System;
using System.Collections;
using System.IO;
using cn.sharesdk.unity3d;
using UnityEngine;

namespace BrareRa
{
    /// <summary>
    /// 服务器地址、本地加密、截图分享
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// PlayerPrefs里保存未验证的苹果支付凭证的key
        /// </summary>
        public static string OrderReceipt = "PEEKABOO_ORDER_RECEIPT";

        private static string httpAddress;
        private static string photonAddress;

        /// <summary>
        /// 游戏服务器地址（如 http://127.0.0.1:8080）；服务器下发（getServerAddress的sa）之前取设置PEEKABOO_SERVER
        /// </summary>
        public static string HTTP_ADDRESS
        {
            get
            {
                // A null or empty field falls back to the variable, including one explicitly set
                // to empty. A missing variable gives an empty string rather than null.
                if (string.IsNullOrEmpty(httpAddress))
                {
                    return Environment.GetEnvironmentVariable("PEEKABOO_SERVER") ?? string.Empty;
                }
                return httpAddress;
            }
            set
            {
                httpAddress = value;
            }
        }

        /// <summary>
        /// Photon服务器地址（如 127.0.0.1:5055）；服务器下发（getServerAddress的sb）之前取设置PEEKABOO_PHOTON
        /// </summary>
        public static string PHOTON_ADRESS
        {
            get
            {
                // Setting an empty value here also reverts to the environment variable.
                if (string.IsNullOrEmpty(photonAddress))
                {
                    return Environment.GetEnvironmentVariable("PEEKABOO_PHOTON") ?? string.Empty;
                }
                return photonAddress;
            }
            set
            {
                photonAddress = value;
            }
        }

        /// <summary>
        /// 服务器地址 + 接口路径
        /// </summary>
        public static string GenFullUrl(string path)
        {
            return HTTP_ADDRESS.TrimEnd('/') + path;
        }

        /// <summary>
        /// 本地存档加密：AES加密times次
        /// </summary>
        public static string Encrypt(string value, int times)
        {
            string result = value ?? string.Empty;
            // A times of 0 or less returns the input unchanged, with null turned into an empty
            // string. Decrypt must be given the same count to undo it.
            for (int i = 0; i < times; i++)
            {
                result = AesEncryptor.Encrypt(result);
            }
            return result;
        }

        /// <summary>
        /// 本地存档解密：AES解密times次；不是加密数据时返回原文
        /// </summary>
        public static string Decrypt(string value, int times)
        {
            string result = value ?? string.Empty;
            try
            {
                for (int i = 0; i < times; i++)
                {
                    result = AesEncryptor.Decrypt(result);
                }
            }
            catch (Exception)
            {
                // Any failure returns the argument exactly as given, even null, not a partly
                // decrypted string, so plain text passes through.
                return value;
            }
            return result;
        }

        /// <summary>
        /// 最近一次截图保存的路径
        /// </summary>
        public static string shareImagePath;
        /// <summary>
        /// 最近一次分享的平台
        /// </summary>
        public static PlatformType sharedPlatform;

        /// <summary>
        /// 帧结束时截取屏幕rect区域，存成分享图片后回调
        /// </summary>
        public static IEnumerator StartCaptureScreen(Rect rect, Action<Texture2D> callback)
        {
            // Must run as a coroutine. Waiting for the end of the frame lets rendering finish, so
            // ReadPixels copies the completed frame.
            yield return new WaitForEndOfFrame();
            // Size is clamped to at least 1x1 so a zero or negative rect still creates a valid
            // texture.
            Texture2D t2d = new Texture2D(Mathf.Max(1, (int)rect.width), Mathf.Max(1, (int)rect.height), TextureFormat.RGB24, false);
            t2d.ReadPixels(rect, 0, 0);
            t2d.Apply();
            // Every capture overwrites this one file, and Shared logs whatever path was stored
            // last.
            shareImagePath = Application.persistentDataPath + "/ShareImage.png";
            File.WriteAllBytes(shareImagePath, t2d.EncodeToPNG());
            if (callback != null)
            {
                callback(t2d);
            }
        }

        /// <summary>
        /// 分享截图到微信好友或朋友圈
        /// </summary>
        public static void Shared(PlatformType platform)
        {
            sharedPlatform = platform;
            Debug.Log("分享到 " + platform + " : " + shareImagePath);
        }

        /// <summary>
        /// 保存分享图片到相册（persistentDataPath/Album）
        /// </summary>
        public static void saveShare(byte[] png)
        {
            string dir = Application.persistentDataPath + "/Album";
            Directory.CreateDirectory(dir);
            // Names have one-second precision, so two saves in the same second write to the same
            // file.
            string path = dir + "/Peekaboo_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
            File.WriteAllBytes(path, png);
            Debug.Log("保存分享图片 " + path);
        }
    }
}
