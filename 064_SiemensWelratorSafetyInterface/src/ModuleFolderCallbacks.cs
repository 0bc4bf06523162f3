/*
 * Declares two delegate types: one that checks a secure password and returns a bool, and one that
 * takes a delegate and an argument array and returns an object.
 */
namespace Siemens.Welrator.Safety.Interface
{
    using Siemens.Automation.ObjectFrame;
    using System;
    using System.Security;

    public delegate bool CheckPasswordConformanceCallback(SecureString pwd);

    public delegate object BlToViewDelegate(Delegate d, object[] args);
}
