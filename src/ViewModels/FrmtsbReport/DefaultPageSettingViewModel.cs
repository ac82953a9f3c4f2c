/*
 * Serializable settings object whose PageSize starts at 10 when constructed.
 */
using System;

namespace UI.tsbReports.Web.ViewModels.FrmtsbReport
{
    [Serializable]
    public class DefaultPageSettingViewModel
    {
        public DefaultPageSettingViewModel()
        {
            PageSize = 10;
        }

        public int PageSize { get; set; }
    }
}
