/*
 * Extension methods on IHudService that fill in default arguments and forward to its fuller
 * overloads, passing null as the last argument. The error-list overload joins the error messages
 * into one dialog text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using LormeBex.Core.Localization;

namespace LormeBex.Core.Service
{
	public class PromptDialogResult
	{
		public PromptDialogResult(bool ok, string text)
		{
			Ok = ok;
			Text = text;
		}

		public bool Ok { get; }
		public string Text { get; }
	}

	public static class HudServiceExtensions
	{
		public static void ShowError(this IHudService self, System.Collections.Generic.IEnumerable<IError> errors)
		{
			// When any ExceptionalError is present, only those messages are shown and other errors
			// are left out; otherwise every error's message is shown.
			var customErrors = errors.OfType<ExceptionalError>();
			if (customErrors.Any())
			{
				// A dashed line separates messages, e.g. "A\n----------------\nB" for two errors.
				string text = string.Join("\n----------------\n", customErrors.Select(error => error.Message));
				self.ShowError(text, Strings.Error, Strings.Ok, null);
				return;
			}

			string desc = string.Join("\n----------------\n", errors.Select(err => err.Message));
			self.ShowError(desc, Strings.Error, Strings.Ok, null);
		}

		public static Task ShowError(this IHudService self, string message, string title, string buttonText = null)
		{
			// A null button text falls back to the localized Ok label.
			return self.ShowError(message, title, buttonText ?? Strings.Ok, null);
		}

		public static Task ShowError(this IHudService self, Exception error, string title, string buttonText)
		{
			return self.ShowError(error, title, buttonText, null);
		}

		public static Task ShowMessage(this IHudService self, string message, string title, string buttonText)
		{
			return self.ShowMessage(message, title, buttonText, null);
		}

		public static Task<bool> ShowMessage(this IHudService self, string message, string title, string buttonConfirmText, string buttonCancelText)
		{
			return self.ShowMessage(message, title, buttonConfirmText, buttonCancelText, null);
		}
	}
}
