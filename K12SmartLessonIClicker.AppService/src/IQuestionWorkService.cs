/*
 * Declares the contract for saving a homework view together with the package id and name it
 * belongs to, returning a long.
 */
using K12SmartLessonIClicker.AppService.QuestionWork.Dto;

namespace K12SmartLessonIClicker.AppService
{
    public interface IQuestionWorkService
    {
        /// <summary>
        /// 保存作业信息到本地草稿中
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        long SaveQuestionWorkData(QuestionWorkView data, long packageId, string packageName);
    }
}
