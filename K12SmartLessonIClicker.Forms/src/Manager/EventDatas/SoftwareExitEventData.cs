namespace K12SmartLessonIClicker.Forms.Manager.EventDatas
{
    /// <summary>
    /// 软件退出
    /// </summary>
    public class SoftwareExitEventData
    {
    }
}
