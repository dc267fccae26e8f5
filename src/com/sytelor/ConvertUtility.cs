/*
 * Formats a byte count as a short size string by dividing by 1024 until the value drops below
 * 1024.
 */
namespace com.sytelor
{
    /// <summary>
    /// 格式转换工具类
    /// </summary>
    public sealed class ConvertUtility
    {
        /// <summary>
        /// 转换成可视的文件大小
        /// </summary>
        /// <param name="size">单位字节</param>
        /// <returns></returns>
        public static string HumanReadableFilesize(double size)
        {
            string[] units = new string[] { "B", "KB", "MB", "GB", "TB", "PB" };
            double mod = 1024.0;
            int i = 0;
            while (size >= mod)
            {
                size /= mod;
                i++;
            }
            // Two decimals plus the unit, e.g. 1536 gives "1.50KB"; 1024 PB or more indexes past
            // "PB" and throws.
            return size.ToString("F2") + units[i];
        }
    }
}
