/*
 * Drives a test screen that times repeated calls to a locker activity handler and lists stored
 * activity rows. ReloadData calls the handler's HandleDoorClosing 1000 times with fixed arguments
 * and puts the elapsed milliseconds into LoadingText. DisplayData fills Items with the
 * CorrelationId of every FieldPersonAppLockActivity row from the SQLite connection.
 * ItemTappedCommand looks up the row for a tapped id and logs its fields. The handler and
 * connection come in through the constructor, and the bound flags IsLoading, FinishedLoading and
 * DataIsBeingDisplayed tell the view which state to show.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Input;
using Autofac;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Features.LockerDoors;
using EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public class DataTrialModel: SecureViewModelBase
    {
        private readonly IAppLockerActivityHandler _handler;
        private readonly ISQLiteConnectionWrapper _sqliteConnection;
        public ICommand ReloadData { get; set; }

        public ICommand DisplayData { get; set; }

        public ICommand ItemTappedCommand { get; set; }

        private List<string> _items;
        /// <summary>
        /// Each assignment replaces the whole list, so SetProperty can raise a change notification
        /// for the view to rebind.
        /// </summary>
        public List<string> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        private string _loadingText;
        public string LoadingText
        {
            get => _loadingText;
            set => SetProperty(ref _loadingText, value);
        }

        private bool _finishedLoading;
        public bool FinishedLoading
        {
            get => _finishedLoading;
            set => SetProperty(ref _finishedLoading, value);
        }

        private bool _dataIsBeingDisplayed;
        public bool DataIsBeingDisplayed
        {
            get => _dataIsBeingDisplayed;
            set => SetProperty(ref _dataIsBeingDisplayed, value);
        }

        private string _selectedData;
        public string SelectedData
        {
            get => _selectedData;
            set => SetProperty(ref _selectedData, value);
        }



        public DataTrialModel(IAppLockerActivityHandler handler, ISQLiteConnectionWrapper databaseConnectionProvider)
        {
            _handler = handler;
            _sqliteConnection = databaseConnectionProvider;
            IsLoading = false;
            DataIsBeingDisplayed = false;
            // The commands only wrap the private methods below, so each runs synchronously when
            // the view invokes it.
            ReloadData = CommandFactory.Create(() => LoadData());
            DisplayData = CommandFactory.Create(() => ShowData());

            ItemTappedCommand = CommandFactory.Create<string>((ret) => OnItemTapped(ret));
        }

        private void ShowData()
        {
            // Reads every row in the table with no filter or ordering, so duplicate correlation
            // ids appear once per row.
            Items = _sqliteConnection.Table<FieldPersonAppLockActivity>().Select(x=> x.CorrelationId).ToList();
            Logger.LogInfo($"Show Data - {Items.Count} items available");
            DataIsBeingDisplayed = true;
            IsLoading = false;
            FinishedLoading = false;
        }
        private void LoadData()
        {
            IsLoading = true;
            LoadingText = "loading.....";

                // The stopwatch times the whole loop, not one call: a reading of 2500 means about
                // 2.5 ms per call over the 1000 calls.
                var watch = System.Diagnostics.Stopwatch.StartNew();
                for (int j = 0; j < 1000; j++)
                {
                    _handler.HandleDoorClosing(23, 3);
                }
                watch.Stop();

            FinishedLoading = false;
            LoadingText = $"loaded in .....{watch.ElapsedMilliseconds}";
        }
        

        private void OnItemTapped(string ret)
        {
            Logger.LogInfo(ret + " was selected");

            // First throws InvalidOperationException when no row has this id. When several rows
            // share it, only the first one returned is logged.
            var res = _sqliteConnection.Table<FieldPersonAppLockActivity>().First(X => X.CorrelationId == ret);
            Logger.LogVerbose($"Selected: {res.Id} - {res.LockId} - {res.EventTime}");
            SelectedData = null;
        }
    }
}
