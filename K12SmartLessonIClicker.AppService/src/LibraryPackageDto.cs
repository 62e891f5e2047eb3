/*
 * Data carriers for a question package and its questions. A package holds question groups, and
 * each group holds a question list. ObjectiveScore reads across those groups to total the scores
 * of the question types 0, 1 and 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonIClicker.AppService
{
    public class LibraryPackageDto
    {
        /// <summary>
        /// The group list starts out empty rather than null, so ObjectiveScore and any other
        /// callers can enumerate it straight away unless a later assignment replaces it.
        /// </summary>
        public LibraryPackageDto()
        {
            this.QuestionGroupList = new List<QuestionGroupDto>();
        }
        public long Id { get; set; }
        public int CloudId { get; set; }
        public string Title { get; set; }
        public int Type { get; set; }
        public int IsScore { get; set; }
        public float Score { get; set; }
        public string CloudKey { get; set; }
        public long GradeId { get; set; }
        public long SemesterId { get; set; }
        public long SourceId { get; set; }
        public long LibraryId { get; set; }
        public long FKClassRoomId { get; set; }
        /// <summary>
        /// 为1时，对应题目云端存在更新，下载覆盖本地即可
        /// </summary>
        public int CloudModify { get; set; }
        public int IsOpen { get; set; }
        public List<QuestionGroupDto> QuestionGroupList { get; set; }
        /// <summary>
        /// Flattens the QuestionList of every group, keeps only questions of Type 0, 1 or 2, and
        /// sums their Score. The total is rounded to one decimal, so 2.5 + 1.25 gives 3.8. A null
        /// group list yields 0.
        /// </summary>
        public float ObjectiveScore {
            get {
                if (this.QuestionGroupList == null) { return 0; }
                return (float)Math.Round(this.QuestionGroupList.SelectMany(p => p.QuestionList).Where(p => p.Type == 0 || p.Type == 1 || p.Type == 2).Sum(p => p.Score), 1);
            }
        }
    }
    /// <summary>
    /// A flat question record that links to its package through PackageId and to its group through
    /// FKQusetionGroupId.
    /// </summary>
    public class QuestionResourceDto
    {
        public long Id { get; set; }
        public string UUId { get; set; }
        public int Number { get; set; }
        public int Options { get; set; }
        public float Score { get; set; }
        public int Type { get; set; }
        public string Content { get; set; }
        public string Explain { get; set; }
        public string Answer { get; set; }
        public long PackageId { get; set; }
        public long FKQusetionGroupId { get; set; }
        public float MissingScore { get; set; }
    }
}
