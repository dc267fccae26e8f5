using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 本地文件工具类
    /// </summary>
    public sealed class FileUtility
    {
        #region Read or write local file
        /// <summary>
        /// 文本写入
        /// </summary>
        /// <param name="path"></param>
        /// <param name="text"></param>
        public static void SaveToFile(string path, string text)
        {
            // StreamWriter creates or truncates the file, so earlier content is replaced.
            using (TextWriter tw = new StreamWriter(path))
            {
                if (tw == null)
                {
                    Debug.LogError("Cannot write to: " + path);
                    return;
                }
                tw.Write(text);
                tw.Flush();
                tw.Close();
            }
        }

        /// <summary>
        /// 文本加载
        /// </summary>
        /// <param name="path"></param>
        /// <returns>The from file <see cref="System.String"/></returns>
        public static string LoadFromFile(string path)
        {
            TextReader tr = new StreamReader(path);

            if (tr == null)
            {
                Debug.LogError("Cannot find: " + path);
                return null;
            }

            // Returns the whole file as one string; an empty file gives an empty string.
            string data = tr.ReadToEnd();

            if (data == null)
            {
                Debug.LogError("Cannot read data from: " + path);
            }
            tr.Close();

            return data;
        }

        /// <summary>
        /// 从Json文本中反序列化成对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T LoadObjectFromJsonFile<T>(string path)
        {
            // A null or empty path returns default(T): null for reference types, a zero value for
            // structs.
            if (string.IsNullOrEmpty(path))
            {
                return default(T);
            }

            TextReader tr = new StreamReader(path);
            if (tr == null)
            {
                Debug.LogError("Cannot find: " + path);
                return default(T);
            }

            //先关闭文件再反序列化，内容有误时文件也已关闭
            string json = tr.ReadToEnd();
            tr.Close();
            T data = JsonMapper.ToObject<T>(json);

            if (data == null)
            {
                Debug.LogError("Cannot read data from: " + path);
            }

            return data;
        }

        /// <summary>
        /// 将对象序列化的文本写入本地文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="obj"></param>
        public static void SaveObjectToJsonFile<T>(string path, T obj)
        {
            // A null or empty path writes nothing and logs nothing.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            //先序列化再打开文件，序列化失败时原文件保持不变
            string str = JsonFormatter.PrettyPrint(JsonMapper.ToJson(obj));
            using (TextWriter tw = new StreamWriter(path))
            {
                if (tw == null)
                {
                    Debug.LogError("Cannot write to: " + path);
                    return;
                }
                tw.Write(str);
                tw.Flush();
                tw.Close();
            }
        }
        #endregion

        #region Prefix of local file path
        /// <summary>
        /// 追加文件协议前缀file:///
        /// </summary>
        /// <param name="path"></param>
        /// <returns>The file protoco prefix to <see cref="System.String"/></returns>
        public static string AddFileProtocoPrefixTo(string path)
        {
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor || Application.isEditor)
            {
                if (!path.StartsWith("file:///"))
                {
                    path = "file:///" + path;
                }
            }
            else
            {
                // Outside the editor only mobile platforms get the two-slash prefix and other
                // platforms return the path unchanged; an existing prefix is never doubled.
                if (Application.isMobilePlatform && !path.StartsWith("file://"))
                {
                    path = "file://" + path;
                }
            }

            return path;
        }

        /// <summary>
        /// 删除文件协议前缀
        /// </summary>
        /// <param name="path"></param>
        /// <returns>The file protoco prefix from <see cref="System.String"/></returns>
        public static string DeleteFileProtocoPrefixFrom(string path)
        {
            // Uses the same platform tests as AddFileProtocoPrefixTo, so a path it prefixed is
            // restored exactly.
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor || Application.isEditor)
            {
                if (path.StartsWith("file:///"))
                {
                    path = path.Remove(0, "file:///".Length);
                }
            }
            else
            {
                if (Application.isMobilePlatform && path.StartsWith("file://"))
                {
                    path = path.Remove(0, "file://".Length);
                }
            }
            return path;
        }

        /// <summary>
        /// 删除指定文件
        /// </summary>
        /// <param name="path"></param>
        public static void Delete(string path)
        {
            // Going through IsCached means a missing file or an empty path is simply ignored.
            if (IsCached(path))
            {
                File.Delete(path);
            }
        }
        #endregion

        #region Cache
        /// <summary>
        /// 检测文件是否存在
        /// </summary>
        /// <param name="path"></param>
        /// <returns><c>true</c> if this instance is cached the specified path; otherwise, <c>false</c>.</returns>
        public static bool IsCached(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            // Stripping first lets a file URL built by AddFileProtocoPrefixTo be checked against
            // the file system.
            path = DeleteFileProtocoPrefixFrom(path);
            return File.Exists(path);
        }

        /// <summary>
        /// 指定缓存目录和缓存文件名，缓存文件包含版本号码（如1_v1321）
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="filename"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static bool IsCached(string dir, string filename, string version = null)
        {
            // Only a null version leaves the name alone; otherwise each '.' gets the "_v" suffix,
            // matching AssetUtility's cache names.
            filename = version == null ? filename : filename.Replace(".", string.Format("_v{0}.", version));
            string localPath = Path.Combine(dir, filename);
            if (File.Exists(localPath))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 写入缓存
        /// </summary>
        /// <param name="path"></param>
        /// <param name="bytes"></param>
        public static void WriteToCache(string path, byte[] bytes)
        {
            // Writes only to a path with an extension whose file does not exist yet, so an
            // existing cache entry is never replaced; otherwise the bytes are dropped without a
            // message.
            if (!string.IsNullOrEmpty(Path.GetExtension(path)) && !IsCached(path))
            {
                File.WriteAllBytes(path, bytes);
            }
        }
        #endregion

        #region Image Data

        /// <summary>
        /// 从缓存中加载图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns>The from path <see cref="Texture2D"/></returns>
        public static Texture2D LoadImageFromCache(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                // An empty path logs and returns null; a path to a missing file throws from
                // File.ReadAllBytes.
                Debug.LogError("Cannot find: " + path);
                return null;
            }

            // LoadImage resizes the texture to the decoded image, so the initial 128×128 does not
            // limit the result.
            Texture2D texture2D = new Texture2D(128, 128, TextureFormat.RGB24, false);
            byte[] fileData = File.ReadAllBytes(path);
            texture2D.LoadImage(fileData);
            return texture2D;
        }

        /// <summary>
        /// 将图片写入缓存
        /// </summary>
        /// <param name="path">缓存文件全路径</param>
        /// <param name="texture">纹理2D</param>
        public static void SaveImageToCache(string path, Texture2D texture)
        {
            if (string.IsNullOrEmpty(Path.GetExtension(path)))
            {
                Debug.LogError("Invalid path: " + path);
                return;
            }

            // The encoding follows the texture format, not the file extension: RGB24 textures,
            // which have no alpha, become JPG and all others PNG.
            byte[] bytes = texture.format == TextureFormat.RGB24 ? texture.EncodeToJPG() : texture.EncodeToPNG();
            File.WriteAllBytes(path, bytes);
        }
        #endregion
    }
}
