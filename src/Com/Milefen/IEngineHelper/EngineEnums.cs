/*
 * Enumerations for the speech engine: its state, recognition scene, client recording type and stop
 * type.
 */
using System;

namespace Com.Milefen.IEngineHelper
{
    /// <summary>
    /// 语音引擎状态（后一个名称为同一状态的别名）
    /// </summary>
    public enum SpeechState
    {
        Idle,
        Wake,
        PlayText,
        Recording,
        Recognizing,
        /// <summary>
        /// SPEECH_STATE_IDEL is Idle (0) and SPEECH_STATE_START_WAKE is Wake (1).
        /// </summary>
        SPEECH_STATE_IDEL = Idle,
        SPEECH_STATE_START_WAKE = Wake
    }

    /// <summary>
    /// 识别场景
    /// </summary>
    public enum SeceneType
    {
        MSPSITE_CONTACT
    }

    /// <summary>
    /// 客户端录音类型（可组合）
    /// </summary>
    [Flags]
    public enum ClientRecordType
    {
        /// <summary>
        /// These are powers of two, so they combine without overlap. For example,
        /// ST_START_RECORDING | Reading is 2 + 4 = 6, and a test with &amp; picks each bit back
        /// out.
        /// </summary>
        ST_START_STARTING = 1,
        ST_START_RECORDING = 2,
        Reading = 4,
        PomeGame = 8
    }

    /// <summary>
    /// 停止类型
    /// </summary>
    public enum StopType
    {
        OPERATOR
    }
}
