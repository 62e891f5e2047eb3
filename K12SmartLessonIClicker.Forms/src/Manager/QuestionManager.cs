using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;

namespace K12SmartLessonIClicker.Forms.Manager
{
    /// <summary>
    /// 正在作答的一轮：练习资源、习题包和作业名称，留待作答结束后保存
    /// </summary>
    public static class QuestionManager
    {
        public static ExerciserResourceDto CurrentResource { get; private set; }
        public static LibraryPackageDto CurrentPackage { get; private set; }
        public static string WorkName { get; private set; }

        public static void LoadQuestionWork(ExerciserResourceDto resource, LibraryPackageDto package, string workName)
        {
            CurrentResource = resource;
            CurrentPackage = package;
            WorkName = workName;
        }
    }
}
