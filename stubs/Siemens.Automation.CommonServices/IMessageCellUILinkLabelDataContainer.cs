// Stands in for the host framework's Siemens.Automation.CommonServices interface IMessageCellUILinkLabelDataContainer, as the PLC languages name it: a link shown in a message cell - its text and what a click does.
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    public interface IMessageCellUILinkLabelDataContainer
    {
        MultiLanguageString MultiLanguageText { get; }

        Action LinkClickedCallback { get; }
    }
}
