/*
 * Application-wide entry point that registers the view models with MvvmLight's SimpleIoc, exposes
 * them through ServiceLocator and opens SQLite connections to the local database file. Locator
 * fetches the instance stored as the application resource Locator and caches it, so that resource
 * must exist before the first use. Construction registers the four view models and then creates
 * the three tables.
 */
using System;
using System.IO;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using QuanoRix.Downloader.Model;
using CommonServiceLocator;
using SQLite;

namespace QuanoRix.Downloader.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        #region Singleton
        private static ViewModelLocator _locator;
        public static ViewModelLocator Locator
        {
            // Cached after the first read, so a Locator resource replaced later is not seen.
            get { return _locator ?? (_locator = (ViewModelLocator)Application.Current.Resources["Locator"]); }
        }
        #endregion

        #region ViewModel直接访问

        public UserViewModel User
        {
            // SimpleIoc hands back the same registered instance on each call, so these properties
            // share one view model across the app.
            get { return ServiceLocator.Current.GetInstance<UserViewModel>(); }
        }

        public MainViewModel Main
        {
            get { return ServiceLocator.Current.GetInstance<MainViewModel>(); }
        }
        public SettingViewModel Setting
        {
            get { return ServiceLocator.Current.GetInstance<SettingViewModel>(); }
        }
        public DwonManageViewModel DownManage
        {
            get { return ServiceLocator.Current.GetInstance<DwonManageViewModel>(); }
        }

        #endregion

        #region 初始化appdata

        private const string DbFileName = "renrevel.db";
        /// <summary>
        /// Built from Environment.CurrentDirectory when the type is first used, so the database
        /// file follows the working directory at start-up.
        /// </summary>
        public static readonly string DbFile = Path.Combine(Environment.CurrentDirectory, DbFileName);
        private readonly object lockObject = new object();
        public SQLiteConnection GetConn()
        {
            // Each call returns a new connection that the caller must dispose; the lock covers
            // only opening it. The true argument is sqlite-net's storeDateTimeAsTicks.
            lock (lockObject)
                return new SQLiteConnection(DbFile, true);
        }

        /// <summary>
        /// 初始化创建本地数据库 不存在则创建 存在则什么也不做
        /// </summary>
        public void InitLocalDb()
        {
            using (var conn = GetConn())
            {
                // CreateTable creates missing tables and adds missing columns to existing ones, so
                // it can run on every start.
                conn.CreateTable<DownFileInfoModel>();
                conn.CreateTable<SettingKeyModel>();
                conn.CreateTable<FavVideoModel>();
            }
        }
        #endregion

        public ViewModelLocator()
        {
            // The provider must be set before any view model property here is read.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<SettingViewModel>();
            SimpleIoc.Default.Register<DwonManageViewModel>();
            // Registration only: instances are made on the first GetInstance, so UserViewModel's
            // constructor, which reads settings through Locator, runs later.
            SimpleIoc.Default.Register<UserViewModel>();

            //本地数据库初始化
            InitLocalDb();
        }

        public static void Cleanup()
        {
        }
    }
}
