/*
 * Enumerations shared across the program. Members without an initializer count up from 0 in
 * declaration order. An alias written as "X = Y" takes Y's number rather than the next one, so the
 * alias and its target are the same value. Comparing them gives true, a switch cannot list both as
 * case labels, and ToString on such a value may return either name. Inserting or reordering
 * members shifts the numbers of everything after them, which matters wherever a member is stored
 * as a number.
 */
namespace Com.Milefen.Common
{
    /// <summary>
    /// 窗口类型（后一个名称为同一窗口的别名）
    /// </summary>
    public enum WindowType
    {
        /// <summary>
        /// Main is 0, Chat is 1, and so on up to Stock at 13; the aliases below add no new values.
        /// </summary>
        Main,
        Chat,
        Weather,
        Music,
        Help,
        HelperTip,
        App,
        Set,
        Sys,
        Message,
        WebBrowse,
        Exit,
        PM2_5,
        Stock,
        VIEW_CHAT = Chat,
        WeatherWindow = Weather,
        SC_STOCK = Stock,
        HTMLPAGE_TYPE = WebBrowse,
        PMPAGE_TYPE = PM2_5,
        HelpPage = HelperTip,
        SearchPage = Help,
        SysPage = Sys,
        /// <summary>
        /// SysPage and SystemCmdOperate both equal Sys (8), so three names share one window.
        /// </summary>
        SystemCmdOperate = Sys,
        APPPAGE = App,
        SetWin = Set,
        RING = Music
    }

    /// <summary>
    /// 窗口隐藏方式
    /// </summary>
    public enum WindowHideType
    {
        Normal,
        Hide,
        OnlyData,
        TranslateY,
        Close,
        Exit,
        HIDE_DIRECT,
        InvisibleHide,
        PERSONAL,
        RightClickHide,
        VIEW_CHAT_WINDOW,
        /// <summary>
        /// CLOSE equals Close (4), not 11, because an alias reuses its target's value.
        /// </summary>
        CLOSE = Close
    }

    /// <summary>
    /// 设置页签类型（后一个名称为同一页签的别名）
    /// </summary>
    public enum SetPageTabType
    {
        LocalSet,
        SpeechSet,
        WeiboSet,
        ApplySet,
        SoftUpdate,
        StartSet,
        SystemSet,
        /// <summary>
        /// UserSet and userSetTab both equal LocalSet (0), the first tab.
        /// </summary>
        UserSet = LocalSet,
        userSetTab = LocalSet,
        VoiceSet = SpeechSet,
        WeiBoSet = WeiboSet,
        AppSet = ApplySet,
        Update = SoftUpdate
    }

    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceType
    {
        Music,
        Video,
        App,
        /// <summary>
        /// Application equals App (2).
        /// </summary>
        Application = App
    }

    /// <summary>
    /// 音乐列表类型
    /// </summary>
    public enum MusicListType
    {
        Local,
        Web,
        Diy,
        Empty,
        OPT_RING_LIST,
        /// <summary>
        /// LOCAL_LIST is 0, WEB_LIST is 1 and DIY_RING_LIST is 2, matching Local, Web and Diy;
        /// OPT_RING_LIST is 4, after Empty.
        /// </summary>
        LOCAL_LIST = Local,
        WEB_LIST = Web,
        DIY_RING_LIST = Diy
    }

    /// <summary>
    /// 音乐类型（与 SongInfo.MusicType 的取值相同）
    /// </summary>
    public static class MusicType
    {
        /// <summary>
        /// 本地歌曲
        /// </summary>
        public const int GENERAL = 0;
    }

    /// <summary>
    /// 语义焦点（识别结果所属的业务）
    /// </summary>
    public enum Focus
    {
        Default,
        Search,
        Weather,
        PM2_5,
        App,
        F_Music,
        F_Stock,
        F_Video,
        F_VideoPlay
    }

    /// <summary>
    /// 聊天消息类型
    /// </summary>
    public enum ChatType
    {
        Txt,
        Pc,
        PcTip,
        PcNews,
        VOICE_ANSWER,
        IKNOW,
        CT_TEXT,
        EngineTip,
        MusicMessage,
        contacts,
        Reminder,
        error,
        /// <summary>
        /// WEIBO equals PcTip (2).
        /// </summary>
        WEIBO = PcTip
    }

    /// <summary>
    /// 聊天显示区域类型
    /// </summary>
    public enum ChatShowType
    {
        DefaultView,
        While,
        EngineCover,
        CommandMessage,
        WithBenBen,
        MINI,
        COMMON_DIALOG,
        ONLY_RESULT,
        Lianmeng,
        PublishWeibo,
        PublishCancelWeibo,
        PublishSuccessWeibo,
        PublishFailWeibo,
        PublishSaveWeibo,
        SetWeibo,
        FailPoetry,
        SuccessPoetry,
        WholePoetry,
        MusicPicture,
        MusicShow,
        VideoImage,
        VideoShow,
        PhotoAlbum,
        TaoBaoCommondity,
        /// <summary>
        /// These alias PublishSuccessWeibo (11), PublishFailWeibo (12) and PublishCancelWeibo (10);
        /// CHECK_SUCCESS equals PublishSaveWeibo (13).
        /// </summary>
        WEIBO_PUBLISH_SUCCESS = PublishSuccessWeibo,
        WEIBO_PUBLISH_FAIL = PublishFailWeibo,
        WEIBO_PUBLISH_CANCEL = PublishCancelWeibo,
        CHECK_SUCCESS = PublishSaveWeibo
    }

    /// <summary>
    /// 提示信息类型
    /// </summary>
    public enum TipInfoType
    {
        Normal,
        UI_WORD,
        HideIntellect_RemindText,
        HideIntellect_RemindsText
    }

    /// <summary>
    /// 配置表类型
    /// </summary>
    public enum TableType
    {
        userInfo,
        engineConfig,
        msgInfo
    }

    /// <summary>
    /// 微博页面类型
    /// </summary>
    public enum PageType
    {
        LoginPage,
        LoginFailPage,
        PublishPage
    }

    /// <summary>
    /// 微博操作类型
    /// </summary>
    public enum WeiBoType
    {
        ADD
    }

    /// <summary>
    /// 彩铃类型
    /// </summary>
    public enum RingType
    {
        RingSet,
        Personal,
        CanNotSet,
        GE_CAI
    }

    /// <summary>
    /// 媒体类型
    /// </summary>
    public enum MediaType
    {
        Music,
        Video
    }

    /// <summary>
    /// 应用状态
    /// </summary>
    public enum AppState
    {
        /// <summary>
        /// AppStoreManager writes this value as an integer and casts it back on read, so these
        /// numbers (NoStart 0 to InStall 3) are what the database holds. Reordering them would
        /// change the meaning of saved rows.
        /// </summary>
        NoStart,
        Downloading,
        UnInStall,
        InStall
    }
}
