/*
 * Delegate for events carrying ExceptionEventArgs from Zalvira.Biz.Common.
 */
using Zalvira.Biz.Common;

namespace Zalvira.UI
{
    public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);
}
