/*
 * Plain records returned by ClassRecordService: the Id of a record not yet uploaded, and one
 * question's correct rate within a record.
 */
namespace K12SmartLessonIClicker.AppService.ClassRecord.Dto
{
    public class ClassRecordDto
    {
        public long ClassRecordId { get; set; }
    }

    /// <summary>
    /// 某题在本班的一次使用记录
    /// </summary>
    public class UseQuestionDto
    {
        public long ClassRecordId { get; set; }
        public long QuestionId { get; set; }
        public int CorrectRate { get; set; }
    }
}
