namespace K12SmartLessonIClicker.Forms.Manager.EventDatas
{
    /// <summary>
    /// 窗体打开/关闭请求，由窗体管理器处理
    /// </summary>
    public class FrmManagerEventDatas
    {
        public FrmChangeTypes FrmChangeType { get; set; }
        public FrmTypes FrmType { get; set; }
        /// <summary>
        /// 交给被打开窗体的数据
        /// </summary>
        public object Data { get; set; }
    }

    public enum FrmChangeTypes
    {
        FrmOpen,
        FrmClose
    }

    public enum FrmTypes
    {
        FrmUpdate,
        FrmChooseClass,
        FrmDownLoadResources,
        FrmClassRecord,
        FrmLogin,
        FrmAnswerList,
        FrmStudentListAnswer,
        FrmDistriQuestionStemList,
        FrmSendResources,
        FrmTipMsgForm,
        FrmQuestionModifyAnswer,
        FrmQuestionCustom
    }
}
