/*
 * Resolves text keys to English format strings and fills in their placeholders. Each key constant
 * equals its own name, and the dictionary is keyed by those constants, so callers pass
 * LanguageResourceKeys members.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.Client.Language
{
    public static class LanguageService
    {
        private static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            [LanguageResourceKeys.Contact_FrmSetContactPanel_OverwriteQuestion] = "A {0} named \"{1}\" already exists. Do you want to overwrite it?",
            [LanguageResourceKeys.Contact_FrmSetContactPanel_OverwriteCaption] = "Overwrite {0}",
            [LanguageResourceKeys.Frm_SetContactPanel_Title] = "Set {0} panel",
            [LanguageResourceKeys.Frm_SetContactPanel_FirstName] = "First name",
            [LanguageResourceKeys.Frm_SetContactPanel_LastName] = "Last name",
            [LanguageResourceKeys.Frm_FrmCancel] = "Cancel",
            [LanguageResourceKeys.Frm_FrmOk] = "OK",
        };

        public static event EventHandler<string> LanguageChanged;

        public static string GetString(string key, params object[] args)
        {
            // Looks up the template and runs string.Format on it. For example,
            // GetString(Contact_FrmSetContactPanel_OverwriteCaption, EntityName.Contact) yields
            // "Overwrite Contact". An unknown key throws KeyNotFoundException, and a template
            // whose placeholders outnumber the supplied args throws FormatException.
            return string.Format(English[key], args);
        }
    }

    public static class LanguageResourceKeys
    {
        public const string Contact_FrmSetContactPanel_OverwriteQuestion = "Contact_FrmSetContactPanel_OverwriteQuestion";
        public const string Contact_FrmSetContactPanel_OverwriteCaption = "Contact_FrmSetContactPanel_OverwriteCaption";
        public const string Frm_SetContactPanel_Title = "Frm_SetContactPanel_Title";
        public const string Frm_SetContactPanel_FirstName = "Frm_SetContactPanel_FirstName";
        public const string Frm_SetContactPanel_LastName = "Frm_SetContactPanel_LastName";
        public const string Frm_FrmCancel = "Frm_FrmCancel";
        public const string Frm_FrmOk = "Frm_FrmOk";
    }

    public static class EntityName
    {
        public const string Contact = "Contact";
    }
}
