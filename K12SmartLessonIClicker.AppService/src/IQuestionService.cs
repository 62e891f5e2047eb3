using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.AppService.QuestionWork.Dto;
using K12SmartLessonIClicker.CloudAppService;
using K12SmartLessonIClicker.Common;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.Enums;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Web;
using K12SmartLessonIClicker.Web.CloudModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Data.Entity;
using System.Net.Http;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// Question and exercise operations. Only AddClassExercise and CloudPostNewExercise return
    /// tasks, so callers must await those two; the rest run synchronously.
    /// </summary>
    public interface IQuestionService
    {
        /// <summary>
        /// 添加习题信息
        /// </summary>
        /// <param name="model"></param>
        Task<long> AddClassExercise(LibraryPackageDto model);
        /// <summary>
        /// 更新问题的正确答案信息
        /// </summary>
        /// <param name="questions"></param>
        void UpdateExerciseQuestionAnswer(List<QuestionResourceDto> questions, long exerciseId, int isOpen = 0);
        /// <summary>
        /// 加载课堂练习数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        LibraryPackageDto GetExerciseInCludeQuestion(long id, long[] ids = null);

        /// <summary>
        /// AddQuestions and AsyncQuestions have the same signature, so calling the wrong one still
        /// compiles.
        /// </summary>
        LibraryPackageDto AddQuestions(LibraryPackageDto model, string localPath);

        LibraryPackageDto AsyncQuestions(LibraryPackageDto model, string localPath);

        /// <summary>
        /// 获取题目资源
        /// </summary>
        /// <param name="localPath"></param>
        /// <returns></returns>
        LibraryPackageDto GetQuestions(string localPath);

        /// <summary>
        /// 获取题目资源
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        LibraryPackageDto GetQuestions(long id);

        /// <summary>
        /// 获取本地题目资源，自定义版面
        /// </summary>
        /// <param name="id"></param>
        /// <param name="questionView"></param>
        /// <returns></returns>
        LibraryPackageDto GetQuestions(long id, QuestionView[] questionView);

        /// <summary>
        /// 获取题目资源
        /// </summary>
        /// <param name="ReportId"></param>
        /// <returns></returns>
        LibraryPackageDto GetCloudQuestions(long ReportId);

        /// <summary>
        /// Looks up by cloud ID, while the next method looks up by local id. Both keys are plain
        /// longs, so passing one where the other is expected still compiles.
        /// </summary>
        ExerciserResourceDto GetLibraryPackageByCloudID(long cloudID);
        ExerciserResourceDto GetLibraryPackageByID(long id);

        /// <summary>
        /// 上传成绩
        /// </summary>
        void PostHistoryUnPostExercise();

        /// <summary>
        /// 发布新的习题
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<int> CloudPostNewExercise(LibraryPackageDto model);
    }
}
