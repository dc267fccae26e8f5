/*
 * Formats a 0–1 float as a whole percentage, clamping values outside that range, and maps it to
 * one of twenty named colors.
 */
using UnityEngine;

namespace com.sytelor
{
	public static class FloatExtension
	{
		public static string ToPercent(this float instance)
		{
			if (instance > 1f)
			{
				return "100%";
			}
			else if (instance < 0f)
			{
				return "0%";
			}
			else
			{
				return Mathf.RoundToInt(instance * 100f) + "%";
			}
			
		}

		public static string ToPercentWithoutSymbol(this float instance)
		{
			if (instance > 1f)
			{
				return "100";
			}
			else if (instance < 0f)
			{
				return "0";
			}
			else
			{
				return Mathf.RoundToInt(instance * 100f).ToString();
			}
		}

		public static string ToColorName(this float instance)
		{
			var colorName = new string[]
			{
				"亚光黑", 
				"珍珠黑", 
				"浅亚灰",
				"深咖啡" ,
				"橙黄" ,
				"中国红" ,
				"洋红" ,
				"粉红" ,
				"梦幻紫" ,
				"深紫" ,
				"军警蓝",
				"天空蓝" ,
				"浅蓝" ,
				"深绿" ,
				"翠绿" ,
				"柔绿" ,
				"靓丽黄" ,
				"浅黄" ,
				"象牙白" ,
				"亚光白" 
			};

			// The 20 names split 0–1 into 19 steps of about 0.0526. Ceil turns 0.1 into 1.9 and
			// then index 2, 0 gives the first name and 1 gives the last.
			var gap = 1.0f / (colorName.Length - 1);
			var index = Mathf.CeilToInt(instance / gap);
			return colorName[index];
		}
	}
}
