namespace K12SmartLessonIClicker.Web.CloudModels
{
    /// <summary>
    /// 云端版本信息
    /// </summary>
    public class CloudUpdateModel
    {
        public CloudVersionModel data { get; set; }
    }

    public class CloudVersionModel
    {
        public string version { get; set; }
    }
}

namespace K12SmartLessonIClicker.CloudAppService
{
    /// <summary>
    /// 云端学校
    /// </summary>
    public class CloudSchoolDto
    {
    }
}
