using UnityEngine;

public enum ImageTargetType
{
    NORMAL_MODEL = 0,//图片识别只展示模型
    ANIMATION_MODEL = 1,//图片识别展示动画模型
    NORMAL_VIDEO = 2,//图片识别只播放视频
    TRANSPARENT_VIDEO = 3,//图片识别播放透明通道视频
    MODEL_WITH_VIDEO = 4,//先依次播放模型和视频
    AUDIO = 5,//播放音频
    INVALID = 6,//无效的Mode
    WEB = 7,//网页
}
