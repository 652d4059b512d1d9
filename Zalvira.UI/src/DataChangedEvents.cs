/*
 * Delegate for data-changed notifications carrying a sender and plain EventArgs.
 */
using System;

namespace Zalvira.UI
{
    public delegate void DataChangedEventHandler(object sender, EventArgs e);
}
