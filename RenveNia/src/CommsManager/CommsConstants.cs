/*
 * Declares three void delegate types, two parameterless and one taking a string.
 */
using System;

namespace RenveNia.CommsManager
{
    public delegate void DelegateThreadFinished();
    public delegate void DelegateUpdateProgressBar();
    public delegate void DelegateUpdateStatusBar(String s);
}
