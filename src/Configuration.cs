/*
 * Holds the app's user-facing prompt texts in two static tables keyed by PromptID, one Chinese and
 * one English, and returns whichever table matches the language reported by
 * Global.CurrentLanguage. Both tables are built once, when the class is first initialized, and
 * every caller shares them. A lookup such as Configuration.Prompts[PromptID.Back] yields 返回 or
 * Back. The dictionary indexer throws KeyNotFoundException for an ID missing from the chosen
 * table, so any new PromptID needs an entry in both tables.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Derives from MonoBehaviour, yet every member is static, so the tables can be read through the
/// class name without an instance in any scene.
/// </summary>
public class Configuration : MonoBehaviour
{
	/// <summary>
	/// Chinese texts. Keys must be unique, because the collection initializer calls Add; a repeated
	/// PromptID throws during type initialization and makes the whole class unusable. Some entries
	/// contain \n to force a line break. Others are fragments that need text joined to them:
	/// RenderingLeft + "3" + RenderingRight gives 效果图（3）, and SuccessSendExpCode and
	/// ReminderApplyAcount end where a value follows.
	/// </summary>
	private static Dictionary<PromptID,string> _chinesePrompts = new Dictionary<PromptID, string>()
	{
		{PromptID.AdMiss,"广告图丢失！" },
		{PromptID.Back,"返回"},
		{PromptID.Call,"呼叫"},
		{PromptID.Cancel,"取消"},
		{PromptID.City,"城市"},
		{PromptID.Collected,"已收藏"},
		{PromptID.Confirm,"确认"},
		{PromptID.Customer,"客户"},
		{PromptID.Download,"下载"},
		{PromptID.DownloadStatus,"下载状态"},
		{PromptID.EmptyCustomerName, "客户姓名为空！" },
		{PromptID.EmptyMerchantContact, "该商家暂未提供联系方式。" },
		{PromptID.EmptyPanoramaName,"全景名称为空。" },
		{PromptID.EmptyPhone, "手机号码为空！" },
		{PromptID.ExitFavorites, "退出收藏夹" },
		{PromptID.ExperienceStore, "买砖宝体验店" },
		{PromptID.FailureGetResources, "资源获取失败，请检查网络连接是否正常！" },
		{PromptID.FailureGetTexture,"获取图片失败" },
		{PromptID.FailureLogin, "登录失败" },
		{PromptID.FailureNewCustomer,"客户创建失败！" },
		{PromptID.FailureOperation, "操作失败！" },
		{PromptID.FailureSendExpCode,"发送失败！" },
		{PromptID.Favorites, "收藏夹" },
		{PromptID.Hide, "隐藏" },
		{PromptID.HouseType, "户型" },
		{PromptID.InvalidPhoneFormat, "手机号码格式错误，请重新输入！" },
		{PromptID.LoginImmediatele,"马上登录" },
		{PromptID.LoginInfoMissing, "账号或密码为空！" },
		{PromptID.Logout, "退出登录" },
		{PromptID.More,"更多"},
		{PromptID.NegativeResults,"结果为负数，请检查输入信息！"},
		{PromptID.No,"否"},
		{PromptID.NoneFavorites, "您还未收藏产品！" },
		{PromptID.NoneRendering, "效果图（无）" },
		{PromptID.OverRangeCalculate,"超出计算范围！"},
		{PromptID.OverRangeInput,"输入值超出范围！"},
		{PromptID.PanoramaCompleted, "全景已生成" },
		{PromptID.PriceUnit, "元/片" },
		{PromptID.ProductCategory, "产品分类" },
		{PromptID.ProductCenter,"产品中心" },
		{PromptID.Realestate, "楼盘" },
		{PromptID.ReminderApplyAcount, "您的体验账号为您的手机号码,\n密码为" },
		{PromptID.ReminderLogout, "退出后将不能使用离线登录功能。" },
		{PromptID.ReminderPanoramaDelete, "删除后不可恢复，是否确认删除？" },
		{PromptID.ReminderPanoramaPosBuy, "联系客服购买仓位\n13800000000" },
		{PromptID.ReminderPanoramaPosFull,"当前全景仓位已达上限，请购买仓位或删除已有全景。"},
		{PromptID.RenderingLeft,"效果图（"},
		{PromptID.RenderingRight,"）"},
		{PromptID.SearchCustomerNone,"没有找到符合条件的客户" },
		{PromptID.SearchPanoramaNone,"没有找到符合该条件的全景！"},
		{PromptID.SearchProductNone,"没有找到符合该条件的产品，请输入其它的字符！"},
		{PromptID.SearchSceneNone,"没有找到符合该条件的场景！"},
		{PromptID.Set,"去设置" },
		{PromptID.Skip,"跳过："},
		{PromptID.SortStatus,"排序状态"},
		{PromptID.Space,"空间"},
		{PromptID.StartWithZero, "输入的数字不能以0开头的整数！" },
		{PromptID.Style, "风格" },
		{PromptID.SuccessApply,"申请成功"},
		{PromptID.SuccessNewCustomer, "客户创建成功！" },
		{PromptID.SuccessSendExpCode, "体验账号发送成功！\n体验码为：" },
		{PromptID.ToCollect,"加入收藏"},
		{PromptID.TurnOffExp,"关闭体验 "},
		{PromptID.TurnOffExpReminder, "关闭体验权后，24小时之内不得再次向该客户发出体验邀请！" },
		{PromptID.Use,"使用"},
		{PromptID.UseHappy,"祝您体验愉快！"},
		{PromptID.UseUnit, "次" },
		{PromptID.VRPanorama, "VR全景"},
		{PromptID.ReminderWifi, "是否下载(更新)所有离线产品？"},
		{PromptID.ReminderWifiNull, "当前为非WIFI网络环境\n是否下载(更新)所有离线产品？"},
		{PromptID.Yes, "是"},
	};

	/// <summary>
	/// English texts, with the same set of keys as the Chinese table. ReminderWifi and
	/// ReminderWifiNull sit earlier here, which has no effect because a Dictionary is looked up by
	/// key, not by position. Joining the fragments the same way gives Rendering(3).
	/// </summary>
	private static Dictionary<PromptID,string> _englishPrompts = new Dictionary<PromptID, string>()
	{
		{PromptID.AdMiss,"Ad lost!" },
		{PromptID.Back,"Back"},
		{PromptID.Call,"Call"},
		{PromptID.Cancel,"Cancel"},
		{PromptID.City,"City"},
		{PromptID.Collected,"Favorited"},
		{PromptID.Confirm,"Confirm"},
		{PromptID.Customer,"Customer"},
		{PromptID.Download,"Download"},
		{PromptID.DownloadStatus,"Download Status"},
		{PromptID.EmptyCustomerName, "Customer name is empty!" },
		{PromptID.EmptyMerchantContact, "The business has yet to provide contact information." },
		{PromptID.EmptyPanoramaName,"The name of panorama is empty."},
		{PromptID.EmptyPhone, "Phone number is empty!" },
		{PromptID.ExitFavorites, "Exit Favorites" },
		{PromptID.ExperienceStore, "MaiZhuanBao Shop" },
		{PromptID.FailureGetResources, "Failed to get resources,please check the network!" },
		{PromptID.FailureGetTexture,"Failed to get picture."},
		{PromptID.FailureLogin, "Login unsuccessful!" },
		{PromptID.FailureNewCustomer,"Customer unsuccessful!"},
		{PromptID.FailureOperation, "Operation failure!" },
		{PromptID.FailureSendExpCode,"Failed to sent!"},
		{PromptID.Favorites, "Favorites" },
		{PromptID.Hide, "Hide" },
		{PromptID.HouseType, "HouseType" },
		{PromptID.InvalidPhoneFormat, "The format of phone number is wrong, please reenter!" },
		{PromptID.LoginImmediatele,"Login immediately!" },
		{PromptID.LoginInfoMissing, "Username or password is empty!" },
		{PromptID.Logout, "Logout" },
		{PromptID.More,"More"},
		{PromptID.NegativeResults,"Negative results,please check the imformationin."},
		{PromptID.No,"No"},
		{PromptID.NoneFavorites, "Nothing in Favorites!" },
		{PromptID.NoneRendering, "Rendering(none)" },
		{PromptID.OverRangeCalculate,"Out of range."},
		{PromptID.OverRangeInput,"Out of range."},
		{PromptID.PanoramaCompleted, "Panorama has been created." },
		{PromptID.PriceUnit, "dollar/piece" },
		{PromptID.ProductCategory, "ProductCategories" },
		{PromptID.ProductCenter,"Products" },
		{PromptID.Realestate, "Realestate" },
		{PromptID.ReminderApplyAcount, "Your experience username is your phone number.\nThe password is" },
		{PromptID.ReminderLogout, "Offline login function cannot be used after exit." },
		{PromptID.ReminderPanoramaDelete, "Delete selected scenes now? This is an irreversible operation." },
		{PromptID.ReminderPanoramaPosBuy, "If you want to purchase more positions,please call 13800000000 and contact with our company customer service." },
		{PromptID.ReminderPanoramaPosFull,"The current panoramas position has reached the upper limit, please purchase more positions or delete the existing panorama."},
		{PromptID.ReminderWifi,"Would you like to download or update all offline products?"},
		{PromptID.ReminderWifiNull,"Is currently a non WIFI network environment, would you like to download or update all offline products?"},
		{PromptID.RenderingLeft,"Rendering("},
		{PromptID.RenderingRight,")"},
		{PromptID.SearchCustomerNone,"Didn't find the qualified customer. " },
		{PromptID.SearchPanoramaNone,"No suitable panoramas found."},
		{PromptID.SearchProductNone,"No suitable products found,please input other valid character."},
		{PromptID.SearchSceneNone,"No suitable scenes found!"},
		{PromptID.Set,"Set" },
		{PromptID.Skip,"Skip:"},
		{PromptID.SortStatus,"Sort Status"},
		{PromptID.Space,"Space"},
		{PromptID.StartWithZero, "The frist number can't be 0." },
		{PromptID.Style, "Style" },
		{PromptID.SuccessApply,"Application successful!"},
		{PromptID.SuccessNewCustomer, "Customer successful!" },
		{PromptID.SuccessSendExpCode, "Experience account has been sent！\n The experience account is:" },
		{PromptID.ToCollect,"Add to Favorites"},
		{PromptID.TurnOffExp,"Turn off experience."},
		{PromptID.TurnOffExpReminder, "Reinvition is forbidden within 24 hours after turning it off !" },
		{PromptID.Use,"Use"},
		{PromptID.UseHappy,"Have a pleasant experience!"},
		{PromptID.UseUnit, "Time" },
		{PromptID.VRPanorama, "Panorama of VR"},
		{PromptID.Yes, "Yes"},
	};
	/// <summary>
	/// Returns the table itself, not a copy, so anything written into the returned dictionary
	/// changes the texts seen by every later caller using that language.
	/// </summary>
	public static Dictionary<PromptID, string> Prompts
	{
		get
		{
			// string.Equals is an ordinal, case-sensitive comparison, so only the exact names
			// Chinese and English select a table; "chinese" matches neither. Reading
			// Global.CurrentLanguage also queries the LeanLocalization component on every call.
			if (Global.CurrentLanguage.Equals("Chinese"))
			{
				return _chinesePrompts;
			} else if (Global.CurrentLanguage.Equals("English"))
			{
				return _englishPrompts;
			}
			// Any other language name, including an empty string, yields null, so indexing the
			// result directly throws NullReferenceException in that case.
			return null;
		}
	}
}
