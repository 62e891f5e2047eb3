using System.Collections.Generic;
using System.Windows.Forms;
using Easy.MessageHub;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.Forms.FrmPages;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.Strings;

namespace K12SmartLessonIClicker.Forms.Manager
{
    /// <summary>
    /// 窗体管理：按 FrmManagerEventDatas 打开本程序的窗体（每种一个）；本程序没有的窗体只记日志
    /// </summary>
    public class FrmManager
    {
        private readonly ILessonResourcesService _lessonResourcesService;
        private readonly IQuestionService _questionService;
        private readonly IClassRecordService _classRecordService;
        private readonly ILogService _logService;
        private readonly Dictionary<FrmTypes, Form> _openForms = new Dictionary<FrmTypes, Form>();

        public FrmManager(ILessonResourcesService lessonResourcesService, IQuestionService questionService, IClassRecordService classRecordService, ILogService logService)
        {
            _lessonResourcesService = lessonResourcesService;
            _questionService = questionService;
            _classRecordService = classRecordService;
            _logService = logService;
            MessageHub.Instance.Subscribe<FrmManagerEventDatas>(FrmManagerHandler);
        }

        private void FrmManagerHandler(FrmManagerEventDatas data)
        {
            // 本程序没有选班窗体，选班即打开当前班级的下发答题
            var frmType = data.FrmType == FrmTypes.FrmChooseClass ? FrmTypes.FrmSendResources : data.FrmType;
            Form form;
            if (data.FrmChangeType == FrmChangeTypes.FrmClose)
            {
                _openForms.Remove(frmType);
                return;
            }
            if (_openForms.TryGetValue(frmType, out form) && !form.IsDisposed && form.Visible)
            {
                form.Activate();
                return;
            }
            switch (frmType)
            {
                case FrmTypes.FrmSendResources:
                    form = new FrmSendResources(_lessonResourcesService, _questionService, _classRecordService);
                    break;
                case FrmTypes.FrmDistriQuestionStemList:
                    var stemList = new FrmDistriQuestionStemList(_questionService, _classRecordService);
                    if (!stemList.SetQuestionStem((ExerciserResourceDto)data.Data))
                    {
                        _logService.WriteInformationLog(typeof(FrmManager), "exercise could not be loaded: " + ((ExerciserResourceDto)data.Data).Id);
                        // 先建句柄，Close 才会走 OnClosing 退订基站消息
                        _ = stemList.Handle;
                        stemList.Close();
                        return;
                    }
                    form = stemList;
                    break;
                case FrmTypes.FrmAnswerList:
                    var answerList = new FrmAnswerList(_questionService);
                    if (!answerList.SetQuestionList(data.Data as ExerciserResourceDto))
                    {
                        answerList.Dispose();
                        return;
                    }
                    form = answerList;
                    break;
                case FrmTypes.FrmTipMsgForm:
                    // 与其他页面一样全屏显示
                    form = new FrmTipMsgForm { WindowState = FormWindowState.Maximized };
                    break;
                default:
                    _logService.WriteInformationLog(typeof(FrmManager), "form requested, not held by this program: " + data.FrmType);
                    return;
            }
            _openForms[frmType] = form;
            form.Show();
        }
    }
}
