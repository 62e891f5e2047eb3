using K12SmartLessonIClicker.AppService.ClassHome.Dto;

namespace K12SmartLessonIClicker.Forms.Manager.EventDatas
{
    /// <summary>
    /// 换校、换年级、换课程或退出登录
    /// </summary>
    public class ChangeClassEventData
    {
        public PersonChangeTypes PersonChangeType { get; set; }
        public TeacherClassDto TeacherClassData { get; set; }
    }

    public enum PersonChangeTypes
    {
        School,
        Grade,
        Course,
        Exit
    }
}
