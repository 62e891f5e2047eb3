/*
 * Thin wrapper that deserializes JSON into T using Newtonsoft.Json's default settings.
 */
using Newtonsoft.Json;

namespace K12SmartLessonIClicker.Common
{
    public static class JsonHelper
    {
        public static T JsonToEntity<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
