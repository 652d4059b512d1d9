/*
 * Holds the state of one job as data-member properties: its ID and JobType, a JobStatus enum plus
 * a free-text Status, the creation, start, end and last-update times, the creator, an error text
 * and two counters. Every setter goes through SetPropertyAndValidate rather than the plain
 * SetProperty used in ItemFees, so each assignment also runs whatever validation that base method
 * applies. No property reads or updates another, so callers keep related fields in step
 * themselves.
 */
using System;
using MivoTec.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    public class Job : Poco
    {
        /// <summary>
        /// Passes false to the Poco base, where ItemFees passes true.
        /// </summary>
        public Job()
            : base(false) { }
        

        private int _JobID;
        [DataMember]
        public int JobID
        {
            get { return _JobID; }
            set { SetPropertyAndValidate(ref _JobID, value, "JobID"); }
        }

        private JobType _JobType;
        [DataMember]
        public JobType JobType
        {
            get { return _JobType; }
            set { SetPropertyAndValidate(ref _JobType, value, "JobType"); }
        }

        private JobStatus _JobStatus;
        [DataMember]
        public JobStatus JobStatus
        {
            get { return _JobStatus; }
            set { SetPropertyAndValidate(ref _JobStatus, value, "JobStatus"); }
        }

        /// <summary>
        /// The times are nullable, so each one stays null until it is assigned.
        /// </summary>
        private DateTime? _DateCreated;
        [DataMember]
        public DateTime? DateCreated
        {
            get { return _DateCreated; }
            set { SetPropertyAndValidate(ref _DateCreated, value, "DateCreated"); }
        }

        private DateTime? _DateStarted;
        [DataMember]
        public DateTime? DateStarted
        {
            get { return _DateStarted; }
            set { SetPropertyAndValidate(ref _DateStarted, value, "DateStarted"); }
        }

        private DateTime? _DateEnded;
        [DataMember]
        public DateTime? DateEnded
        {
            get { return _DateEnded; }
            set { SetPropertyAndValidate(ref _DateEnded, value, "DateEnded"); }
        }

        /// <summary>
        /// This free-text Status is separate from the JobStatus enum, and setting one leaves the
        /// other unchanged.
        /// </summary>
        private string _Status;
        [DataMember]
        public string Status
        {
            get { return _Status; }
            set { SetPropertyAndValidate(ref _Status, value, "Status"); }
        }

        private DateTime? _DateLastUpdated;
        [DataMember]
        public DateTime? DateLastUpdated
        {
            get { return _DateLastUpdated; }
            set { SetPropertyAndValidate(ref _DateLastUpdated, value, "DateLastUpdated"); }
        }

        /// <summary>
        /// Nothing here ties Error to ErrorCount, so setting one does not change the other.
        /// </summary>
        private string _Error;
        [DataMember]
        public string Error
        {
            get { return _Error; }
            set { SetPropertyAndValidate(ref _Error, value, "Error"); }
        }

        private string _CreatedBy;
        [DataMember]
        public string CreatedBy
        {
            get { return _CreatedBy; }
            set { SetPropertyAndValidate(ref _CreatedBy, value, "CreatedBy"); }
        }

        /// <summary>
        /// The counters are plain ints with no range check in this class, so any limits come from
        /// SetPropertyAndValidate.
        /// </summary>
        private int _ObjectsProcessed;
        [DataMember]
        public int ObjectsProcessed
        {
            get { return _ObjectsProcessed; }
            set { SetPropertyAndValidate(ref _ObjectsProcessed, value, "ObjectsProcessed"); }
        }

        private int _ErrorCount;
        [DataMember]
        public int ErrorCount
        {
            get { return _ErrorCount; }
            set { SetPropertyAndValidate(ref _ErrorCount, value, "ErrorCount"); }
        }
    }
}
