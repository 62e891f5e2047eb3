/*
 * Model of a local exercise file's JSON: a titled exercise that holds groups, each holding
 * questions. The question fields have the same names and types as those of Tb_Question.
 */
using System.Collections.Generic;

namespace K12SmartLessonIClicker.Strings.Base.DataCloud
{
    /// <summary>
    /// 习题文件（JSON）：标题、题组及其题目
    /// </summary>
    public class CloudExerciseQuestionJson
    {
        public string Title { get; set; }
        public List<CloudExerciseGroupJson> Groups { get; set; }
    }

    public class CloudExerciseGroupJson
    {
        public string Title { get; set; }
        public List<CloudExerciseQuestionItemJson> Questions { get; set; }
    }

    /// <summary>
    /// Type：0 单选，1 多选，2 判断（答案 "1" 为对），其余为主观题；Options 为选项个数
    /// </summary>
    public class CloudExerciseQuestionItemJson
    {
        /// <summary>
        /// Type, Options, Score, Answer and Content are read together. Their meaning per Type is
        /// given in the summary above.
        /// </summary>
        public int Number { get; set; }
        public int Type { get; set; }
        public int Options { get; set; }
        public float Score { get; set; }
        public string Answer { get; set; }
        public string Content { get; set; }
    }
}
