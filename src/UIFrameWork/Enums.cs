using System;

namespace UIFrameWork
{
    /// <summary>
    /// Values start at 0 and count up in declaration order, so inserting a member in the middle
    /// shifts every number after it.
    /// </summary>
    public enum SceneID
    {
        Loading = 0,
        WideScreen,
        SquareScreen,
        Background,
    }

    /// <summary>
    /// Members take implicit values in order; any stored or serialized numeric id changes if a
    /// member is inserted or reordered.
    /// </summary>
    public enum WindowID
    {
        /// <summary>
        /// Zero is the default value of the enum, so an uninitialised WindowID reads as this
        /// member.
        /// </summary>
        WindowID_Invaild = 0,
        WindowID_Login,
        WindowID_VR,
        WindowID_Ad,
        WindowID_Home,
        WindowID_HouseType,
        WindowID_Main,
        WindowID_Options,
        WindowID_Joint,
        WindowID_Merchant,
        WindowID_Client,
        WindowID_ProductCenter,
        WindowID_More,
        WindowID_NewClient,
        WindowID_Calculator,
        WindowID_Help,
        WindowID_About,
        WindowID_Language,
        WindowID_Faq,
        WindowID_Product,
        WindowID_Save,
        WindowID_SchemePreview,
        WindowID_Share,
        WindowID_ShareToMall,
        WindowID_Display,
        WindowID_FullView,
        WindowID_Tutorial,
        WindowID_ProductCategories,
        WindowID_PaveCategories,
        WindowID_SceneCategories,
        WindowID_Panoramas,
        WindowID_Panorama,
        WindowID_Favorite
    }

    public enum WindowType
    {
        Fixed = 0, // 固定页
        Normal,    // 普通页
        PopUp,    // 弹窗页
    }

    /// <summary>
    /// Values are positional; the first two share the same meaning but remain separate ids 0 and 1.
    /// </summary>
    public enum ItemID
    {
        ItemID_Filtrate = 0, // 筛选
        ItenID_Sift,        // 筛选
        ItemID_PaveToggle, // 选中铺贴方式
        ItemID_Area, // 面积计算
        ItemID_ProductSeries, // 产品系列
        ItemID_PaveCategoriesToggle, // 铺贴大类
        ItemID_SchemeDetail, // 铺贴方案详情
        ItemID_ScemeProduct, // 铺贴详情产品部分
        ItemID_Point,       // 场内地图上锚点
        ItemID_HideArea,        // 场内地图隐藏区域
        ItemID_GoodSeriesItem, // 系列产品大图
    }

    // 场景类型（0：室内或户型， 1：通用， 2：地产）
    public enum ScenesType
    {
        HouseType = 0, // 室内或户型
        Universal = 1,  // 通用
        Houses = 2,     // 地产
    }

    // 更改铺贴
    public enum AdjustType
    {
        Empty = 0,
        Rotate,     // 旋转
        Move,       // 移动
        Joint,      // 拼接
        Options,    // 选项
    }
}

public enum ShareType
{
    /// <summary>
    /// Numbering here differs from SharePlatformType, e.g. QQ is 4 here and 1 there, so the two
    /// cannot be cast into each other.
    /// </summary>
    ToOfficialWebsite = 0,      // 官网
    ToAlbum,        // 相册
    ToWeChatFriend,     // 微信好友
    ToWeChatMoment,     // 微信朋友圈
    ToQQ,           // QQ
}

public enum Language
{
    Chinese = 0,                // 中文
    English,                    // 英文
}

/// <summary>
/// Each member's comment is the Chinese prompt text; values are positional, so new members belong
/// at the end if numbers are stored anywhere.
/// </summary>
public enum PromptID
{
    AdMiss = 0,                  // 您所播放的广告已丢失！
    Back,                        // 返回
    Call,                        // 拨号
    Cancel,                      // 取消
    City,                        // 所在市
    Collected,                   // 产品已收藏
    Confirm,                     // 确认
    Customer,                    // 客户
    Download,                    // 下载
    DownloadStatus,              // 下载状态
    EmptyCustomerName,           // 请输入客户姓名
    EmptyMerchantContact,        // 请输入商家联系人
    EmptyPanoramaName,           // 请输入全景图名称
    EmptyPhone,                  // 请输入手机号
    ExitFavorites,               // 退出收藏夹？
    ExperienceStore,             // 体验店
    FailureGetResources,         // 资源列表获取失败！
    FailureGetTexture,           // 网络加载超时，请重试！
    FailureLogin,                // 登录失败！
    FailureNewCustomer,          // 客户添加失败，请重试！
    FailureOperation,            // 操作失败，请重试！
    FailureSendExpCode,          // 验证码发送失败！
    Favorites,                   // 收藏夹
    HouseType,                   // 户型
    Hide,                        // 隐藏
    InvalidPhoneFormat,          // ＊手机号格式有误
    LoginImmediatele,            // 加载场景可立即登录
    LoginInfoMissing,            // 登录信息不能为空！
    Logout,                      // 退出
    More,                        // 更多
    NegativeResults,             // 抱歉，未找到结果！
    No,                          // 否
    NoneFavorites,               // 收藏夹中暂无产品
    NoneRendering,               // 还没有渲染图
    OverRangeCalculate,          // 输入的尺寸过大
    OverRangeInput,              // 输入最大16位数字
    PanoramaCompleted,           // 导出完成
    PriceUnit,                   // ￥
    ProductCategory,             // 产品分类
    ProductCenter,               // 产品中心
    Realestate,                  // 地产
    ReminderApplyAcount,         // 获取验证码需要先申请试用账号哦~
    ReminderLogout,              // 退出账户，将不再接收到新的图片？
    ReminderPanoramaPosBuy,     // 购买全景点位数量可增加全景导出个数
    ReminderPanoramaDelete,       // 是否确认删除选中的全景点位？
    ReminderPanoramaPosFull,       // 已达全景点位上限
    ReminderWifi,                // 当前网络环境不稳定，建议连接WiFi
    ReminderWifiNull,            // 当前处于离线环境（没有稳定的网络）  
    RenderingLeft,               // 左边渲染图
    RenderingRight,              // 右边渲染图
    SearchCustomerNone,          // 很抱歉,未找到客户信息。
    SearchPanoramaNone,                      // 暂无全景图
    SearchProductNone,           // 很抱歉,未找到相关产品。
    SearchSceneNone,             // 很抱歉,未找到相关场景。
    Set,                         // 设为
    Skip,                        // 跳过
    SortStatus,                  // 分类状态
    Space,                       // 空间
    StartWithZero,               // 请勿输入以0开始的数字
    Style,                       // 风格
    SuccessApply,                // 申请已成功提交，我们会在第一时间处理您的申
    SuccessNewCustomer,          // 客户添加成功
    SuccessSendExpCode,          // 验证码已发送成功！
    ToCollect,                   // 立即去收藏
    TurnOffExp,                  // 是否确认关闭体验?
    TurnOffExpReminder,          // 确认关闭体验?
    Use,                         // 使用
    UseHappy,                    // 愉快地使用吧
    UseUnit,                     // 使用说明
    VRPanorama,                  // VR全景
    Yes,                         // 是
}

// 计量单位
public enum UnitType
{
    // 场景户型单位
    Scene = 0,
    // 商品部分单位
    Product,
    // 全景相关
    Panorama,
}

/// <summary>
/// Uncached is 0, so a default value means not yet cached.
/// </summary>
public enum CachedStatus
{
    Uncached = 0,                                   // 未缓存
    Caching,                                        // 缓存中
    Cached,                                         // 已缓存
    Update,                                         // 可更新
}

/// <summary>
/// The same three kinds as ScenesType but numbered differently: Universal is 0 here and 1 there.
/// </summary>
public enum SceneCategory
{
    Universal = 0,
    HouseType,
    Realestate,
}

public enum PopupsIcon
{
    PureWhite = 0,
    Icon_SyncSucceed,
}

public enum GroupStandard
{
    // 按空间分组
    Room = 0,
    // 按户型
    HouseType,
    // 按风格
    Style,
    // 按城市
    City,
    // 按地产
    Realestate,
    // 按状态
    CachedStatus,
    // 按分类
    Sort,
}

namespace com.sytelor
{
    /// <summary>
    /// Member names double as language codes when converted to string; the numbers are positional.
    /// </summary>
    public enum LanguageType
    {
        zh = 0,
        en,
        es,
    }

    /// <summary>
    /// None is 0, so a default value applies no sort.
    /// </summary>
    public enum SortType
    {
        None = 0,
        Recent = 1,      // 最近打开
        Newest = 2,      // 最新发布
        Popularity = 3,  // 使用热度
        Area = 4,        // 尺寸
    }

    // 场景搜索类型
    public enum SceneSearchType
    {
        SceneName = 0,
        ProductNumber = 1,
    }

    // 设计方案类型
    public enum SceneType
    {
        RoomScene = 0,        // 空间方案
        HouseScene = 1,       // 户型方案
    }

    // 后续细分的类型
    public enum QDCategoryType
    {
        Single = 0, // 单层
        Double = 1, // 双层
        Multi = 2, // 混合
        PH = 3,     // 瓶盖砖
    }

    /// <summary>
    /// Members take values 0 to 7 in declaration order.
    /// </summary>
    public enum PavingAreaType
    {
        DPH = 0,
        DBDX,
        QYX,
        QHP,
        QBJQ,
        QLMZ,
        TPH,
        LDD,
    }

    public enum ImageFormatType
    {
        JPG = 0,
        PNG = 1,
    }

    public enum StructureType
    {
        Tree = 0,   // 树形结构
        Flat,   // 扁平结构
    }

    /// <summary>
    /// Thumbnail is 0 and the six cube faces follow as 1 to 6.
    /// </summary>
    public enum PanoramaImageType
    {
        Thumbnail = 0,  // 缩略图
        Front,
        Back,
        Left,
        Right,
        Up,
        Down,
    }

    public enum PopupsType
    {
        Toast = 0,  // 光感提示
        ToastWithoutImage,  // 光感提示(没有头部图片)
        Alert,      // 无选择弹窗
        AlertWithoutTitle,      // 无选择弹窗(没有头部标题)
        Confirm,    // 选择弹窗
        ConfirmWithoutTitle,    // 选择弹窗(没有头部标题)
        ProgressBar,    // 进度条弹窗
        ProgressBarWithoutText,  // 进度条弹窗(没有文本进度)
        Loading,    // 加载弹窗
    }

    public enum CacheType
    {
        All = 0,    // 所有
        Cached,     // 已缓存
        NotCached,  // 未缓存
    }

    public enum TitleType
    {
        Text = 0,   // 文字
        Image,      // 图片
        ImageText   // 图文
    }

    /// <summary>
    /// Values are fixed explicitly and do not line up with ShareType.
    /// </summary>
    public enum SharePlatformType
    {
        OfficialWebsite = 0,
        QQFriend = 1,
        WechatFriend = 2,
        WechatMoment = 3,
        LocalAlbum = 4,
    }


    /// <summary>
    /// Off is 0, so a default value means switched off.
    /// </summary>
    public enum SwitchType
    {
        Off = 0,    // 关闭
        On = 1  // 开启
    }

    public enum ShareContentType
    {
        LocalImage = 0, // 本地图片
        UrlImage,   // 链接图片
        Url,    // 链接
    }
}
