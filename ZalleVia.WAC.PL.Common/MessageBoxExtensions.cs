using System;
using System.Reflection;
using System.Windows;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.PL.Common
{
    /// <summary>
    /// Shows the window's messages. The text is the application's resource named after the
    /// message id (the language dictionary holds one string for each); without it the id's name is
    /// shown. The caption is the program's name.
    /// </summary>
    public static class MessageBoxExtensions
    {
        public static void ShowWarningMessage(WacMessageId messageId)
        {
            Show(GetMessage(messageId), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// The exception's messages, if any, follow the text on a line of their own.
        /// </summary>
        public static void ShowErrorMessage(WacMessageId messageId, Exception exception = null)
        {
            string message = GetMessage(messageId);
            if (exception != null)
                message += Environment.NewLine + Environment.NewLine + StringHelpers.GetMessage(exception);
            Show(message, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static MessageBoxResult ShowQuestion(WacMessageId messageId)
        {
            return Show(GetMessage(messageId), MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        public static void ShowUserMessage(WacMessageId messageId)
        {
            Show(GetMessage(messageId), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private static string GetMessage(WacMessageId messageId)
        {
            string key = messageId.ToString();
            string message = null;
            if (Application.Current != null)
                message = Application.Current.TryFindResource(key) as string;
            return message ?? key;
        }

        private static MessageBoxResult Show(string message, MessageBoxButton button, MessageBoxImage image)
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            string caption = entryAssembly != null ? entryAssembly.GetName().Name : string.Empty;
            return MessageBox.Show(message, caption, button, image);
        }
    }
}
