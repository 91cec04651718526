using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalcEngineInterface;
using DataAccess;
using ErpInterface;
using Microsoft.EntityFrameworkCore;
using ReportEngineInterface;

namespace Helpers
{
    /// <summary>
    /// Creates the program's shared parts: one instance of each screen while it is open, a database context for each
    /// screen, and the plug-ins that AppConfig names.
    /// </summary>
    public static class Factory
    {
        private static readonly Dictionary<Type, Form> Forms = new Dictionary<Type, Form>();
        private static string _migrated;

        /// <summary>
        /// The open screen of this type, or a new one.
        /// </summary>
        public static T GetForm<T>() where T : Form, new()
        {
            if (!Forms.TryGetValue(typeof(T), out Form form) || form.IsDisposed)
                Forms[typeof(T)] = form = new T();
            return (T)form;
        }

        /// <summary>
        /// Forgets a closed screen, which WinForms disposes, so the next GetForm makes a new one.
        /// </summary>
        public static void DisposeForm(this Form form)
        {
            if (Forms.TryGetValue(form.GetType(), out Form open) && open == form)
                Forms.Remove(form.GetType());
        }

        /// <summary>
        /// A new context for a screen, so that what one screen leaves unsaved is not seen by another; each database is
        /// migrated when the first context on it is made.
        /// </summary>
        public static CCContext GetDbContext()
        {
            CCContext context = new CCContext();
            string database = context.Database.GetDbConnection().ConnectionString;
            if (_migrated != database)
            {
                context.Database.Migrate();
                _migrated = database;
            }
            return context;
        }

        /// <summary>
        /// The accounting system interface, logged in with the Sage settings on today's date.
        /// </summary>
        public static IErpInterface GetErpInterface()
        {
            AppConfig config = AppConfig.Config;
            IErpInterface erp = CreateEngine<IErpInterface>(config.ErpEngineAssembly, config.ErpEngineTypeName);
            erp.FeedbackProvider = Feedback.Progress;
            erp.ConnectionJson = System.Text.Json.JsonSerializer.Serialize(new
            {
                Company = config.AccpacCompany,
                User = config.AccpacUser,
                Password = config.AccpacPassword,
                Version = config.AccpacVersion,
                SessionDate = DateTime.Today
            });
            return erp;
        }

        public static ICalcEngine GetCalcEngine()
        {
            return CreateEngine<ICalcEngine>(AppConfig.Config.CalcEngineAssembly, AppConfig.Config.CalcEngineTypeName);
        }

        public static IReportEngine GetReportEngine()
        {
            IReportEngine engine = CreateEngine<IReportEngine>(AppConfig.Config.ReportEngineAssembly, AppConfig.Config.ReportEngineTypeName);
            engine.FeedbackProvider = Feedback.Progress;
            return engine;
        }

        private static T CreateEngine<T>(string assemblyName, string typeName)
        {
            return (T)Activator.CreateInstance(assemblyName, typeName).Unwrap();
        }
    }
}
