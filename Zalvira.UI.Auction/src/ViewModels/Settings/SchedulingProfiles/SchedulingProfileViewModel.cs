/*
 * Edits a scheduling profile in a dialog. The constructor copies the profile's name, start-time
 * window and time zone into validated properties. SaveAsync sends a new profile with the same ID
 * to the auction service and closes the dialog with the profile the service returns. The two
 * start-time setters keep the window ordered: when one bound crosses the other, the other bound is
 * pushed. Cancel closes with no result.
 */
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.Settings.SchedulingProfiles
{
    public class SchedulingProfileViewModel : DialogViewModel<SchedulingProfile>
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        /// <summary>
        /// Used only for its SchedulingProfileID when saving, because the edited values live in the
        /// backing fields.
        /// </summary>
        private readonly SchedulingProfile originalProfile;

        #region Backing Fields

        string _Name;
        DateTime? _StartTimeMax;
        DateTime? _StartTimeMin;
        IReadOnlyList<TimeZoneInfo> _TimeZoneOptions;
        TimeZoneInfo _SelectedTimeZone;

        #endregion

        #region Public Properties

        public override string DialogTitle => "Edit Scheduling Profile";

        [Required(ErrorMessage = "Name is required")]
        public string Name
        {
            get { return _Name; }
            set { SetPropertyAndValidate(ref _Name, value); }
        }

        public DateTime StartTimeMax
        {
            get
            {
                // An unset maximum defaults to one minute after SqlDateTime.MinValue, which is the
                // unset minimum's default, so the pair starts out ordered.
                if (!_StartTimeMax.HasValue)
                    _StartTimeMax = SqlDateTime.MinValue.Value.AddMinutes(1);

                return _StartTimeMax.Value;
            }
            set
            {
                if (SetPropertyAndValidate(ref _StartTimeMax, value))
                {
                    // confirm max is greater than min
                    if (StartTimeMax.Ticks < StartTimeMin.Ticks)
                    { 
                        // Max is below min here, so this gives max minus one minute, clamped at
                        // DateTime.MinValue. For example, with min at 10:00, a new max of 9:30
                        // moves min to 9:29, and the nested min setter then finds the order
                        // correct.
                        StartTimeMin = new DateTime(Math.Min(Math.Max(StartTimeMax.Ticks - TimeSpan.TicksPerMinute, DateTime.MinValue.Ticks), StartTimeMin.Ticks));
                    }
                }
            }
        }

        public DateTime StartTimeMin
        {
            get
            {
                if (!_StartTimeMin.HasValue)
                    _StartTimeMin = SqlDateTime.MinValue.Value;

                return _StartTimeMin.Value;
            }
            set
            {
                if (SetPropertyAndValidate(ref _StartTimeMin, value))
                {
                    // confirm max is greater than min
                    if (StartTimeMax.Ticks < StartTimeMin.Ticks)
                    {
                        // Min exceeds max here, so max becomes min plus one minute. For example,
                        // with max at 10:00, a new min of 10:30 gives max 10:31.
                        StartTimeMax = new DateTime(Math.Max(StartTimeMax.Ticks, StartTimeMin.AddMinutes(1).Ticks));
                    }
                }
            }
        }

        public IReadOnlyList<TimeZoneInfo> TimeZoneOptions
        {
            get
            {
                if (_TimeZoneOptions == null)
                {
                    // The system list is fetched once and cached, so later reads and the
                    // constructor's lookups use the same list.
                    _TimeZoneOptions = TimeZoneInfo.GetSystemTimeZones();
                }
                return _TimeZoneOptions;
            }
        }

        public TimeZoneInfo SelectedTimeZone
        {
            get { return _SelectedTimeZone; }
            set { SetProperty(ref _SelectedTimeZone, value); }
        }

        #endregion

        #region Commands

        public AsyncCommand SaveProfile { get; }

        public RelayCommand Cancel { get; }

        #endregion

        public SchedulingProfileViewModel(IAuctionServiceClient auctionServiceClient, SchedulingProfile schedulingProfile)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.originalProfile = schedulingProfile ?? throw new ArgumentNullException(nameof(schedulingProfile));

            Name = schedulingProfile.FriendlyName;
            // Max is set before min, so if the stored min is after the stored max, the min setter
            // wins and pushes max to min plus one minute.
            StartTimeMax = schedulingProfile.StartTimeMax;
            StartTimeMin = schedulingProfile.StartTimeMin;
            // Falls back to the local time zone when the stored ID is not in the system list;
            // First throws if the local zone's ID is absent too.
            SelectedTimeZone = TimeZoneOptions.FirstOrDefault(tz => tz.Id == schedulingProfile.TimeZoneId)
                ?? TimeZoneOptions.First(tz => tz.Id == Zalvira.Biz.Common.DateTimeHelper.LocalTimeZoneInfo.Id);

            SaveProfile = new AsyncCommand(SaveAsync);
            Cancel = new RelayCommand((param) => OnCloseDialogRequest(true, null));
        }

        private async Task SaveAsync()
        {
            ValidateProperties();

            // If validation fails, nothing is sent and no close is requested.
            if (!ValidationPassed) return;

            var updatedProfile = new SchedulingProfile
            {
                SchedulingProfileID = originalProfile.SchedulingProfileID,
                FriendlyName = Name,
                StartTimeMax = StartTimeMax,
                StartTimeMin = StartTimeMin,
                TimeZoneId = SelectedTimeZone.Id
            };

            updatedProfile = await auctionServiceClient.UpdateSchedulingProfileAsync(updatedProfile);

            // If the update call throws, this close request is never reached.
            OnCloseDialogRequest(false, updatedProfile);
        }
    }
}
