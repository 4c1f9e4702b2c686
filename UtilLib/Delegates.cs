/*
 * Delegate types for callbacks. Most update a WinForms control (list box, rich or plain text box,
 * button, combo box, check box, data grid) and take that control by ref along with the value to
 * apply; one starts a BackgroundWorker. The rest pass raw bytes, a string or progress, or read
 * from a device pipe. Because the control or data is passed by ref, a target method can replace
 * the caller's reference itself, not only change the object.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace UtilLib
{
    public delegate void AddItemToListBoxCallback(ref ListBox aListBox, ref string text);

    public delegate void RemoveItemFromListBoxCallback(ref ListBox aListBox, ref string text);

    public delegate void AppenText2RichEditBoxCallback(ref RichTextBox aRichTextBox, ref string aData, bool aScroll, int aKeepNoOfLinesForview, int aTriggerAftrHowManyLine);

    public delegate void AppendText2RichTextBoxCallback(ref RichTextBox aTextBox, ref string text);

    public delegate void SetText2RichTextBoxCallback(ref RichTextBox aTextBox, ref string text);

    public delegate void SetText2TextBoxCallback(ref TextBox aTextBox, ref string text);

    public delegate void BtnEnabledDisabledCallback(ref Button aButton, bool aEnbaled);

    public delegate void ComboBoxEnabledDisabledCallback(ref ComboBox aButton, bool aEnbaled);

    public delegate void SetCheckBoxCallback(ref CheckBox aCheckBox, bool aEnbaled);

    public delegate void InsertItem2DataGridViewCallback(ref DataGridView aDataGridView, ref string[] aData, bool aScroll);

    public delegate void RunBackgroundWorkderAsyncCallback(ref BackgroundWorker aBg);

    /// <summary>
    /// The array is passed by ref, so a target method can swap in a new array and the caller will
    /// see it.
    /// </summary>
    public delegate void CallBackFuncByte(ref byte[] aData);

    public delegate void CallBackFuncString(ref string aData);

    /// <summary>
    /// A progress report: the percentage done and its message.
    /// </summary>
    public delegate void CallBackFuncIntString(int aPercentage, string aMessage);

    /// <summary>
    /// The delegate returns void, so the ref parameters (buffer, lengthTransferred, success) are
    /// its only way to return results.
    /// </summary>
    public delegate void ReadFromDeviceDelegate(byte pipeID, uint bufferLength, ref byte[] buffer, ref uint lengthTransferred, ref bool success);
}
