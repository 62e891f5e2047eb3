/*
 * A group of questions with its title, score and question list. The list starts empty rather than
 * null.
 */
using System.Collections.Generic;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// 题组
    /// </summary>
    public class QuestionGroupDto
    {
        public string Title { get; set; }
        public float Score { get; set; }
        public List<QuestionResourceDto> QuestionList { get; set; } = new List<QuestionResourceDto>();
    }
}
