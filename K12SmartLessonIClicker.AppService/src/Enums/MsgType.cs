namespace K12SmartLessonIClicker.Enums
{
    /// <summary>
    /// 提示框类型：Wait 无按钮、稍后自行关闭；INFO 为确认/取消询问；其余为提示、警告、错误
    /// </summary>
    public enum MsgType
    {
        Wait,
        INFO,
        Warn,
        Warning,
        warning,
        error
    }
}
