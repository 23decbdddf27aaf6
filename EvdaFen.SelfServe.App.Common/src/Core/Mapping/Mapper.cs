/*
 * Converts lists of raw activity and locker-state records into domain types. Each overload walks
 * the input in order and returns a new list of the same length. Where there is an event type, it
 * picks a concrete domain subclass from it and then copies the shared fields across. Correlation
 * ids and event times arrive as text and are parsed with Guid.Parse and DateTimeOffset.Parse,
 * which throw on malformed input. That exception, or an unknown event type, stops the whole
 * conversion with no partial list. A null input throws when the loop starts, and an empty input
 * gives an empty result.
 */
using System;
using System.Collections.Generic;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.Core.AppLocker.DoorActivity;
using EvdaFen.SelfServe.Core.AppLocker.DoorActivity.Anonymous;

namespace EvdaFen.SelfServe.App.Common.Core.Mapping
{
    public class Mapper
    {
        /// <summary>
        /// The domain type is written with global:: because both imported namespaces define a type
        /// named FieldPersonAppLockerActivity; this overload takes FieldPersonAppLockActivity
        /// records.
        /// </summary>
        public static List<global::EvdaFen.SelfServe.Core.AppLocker.DoorActivity.FieldPersonAppLockerActivity> Map(List<FieldPersonAppLockActivity> rawData)
        {
            var domainActivities = new List<global::EvdaFen.SelfServe.Core.AppLocker.DoorActivity.FieldPersonAppLockerActivity>();

            foreach (var activity in rawData)
            {
                global::EvdaFen.SelfServe.Core.AppLocker.DoorActivity.FieldPersonAppLockerActivity domainActivity;

                // Each of the four door event types maps to its own opened, closed, reopened or
                // reclosed subclass; any other value throws InvalidOperationException.
                switch (activity.EventType)
                {
                   case global::EvdaFen.Enums.AppLockerDoorEventType.DoorOpened:
                       domainActivity = new FieldPersonOpenedAppLocker();
                       break;

                    case global::EvdaFen.Enums.AppLockerDoorEventType.DoorClosed:
                       domainActivity = new FieldPersonClosedAppLocker();
                       break;

                case global::EvdaFen.Enums.AppLockerDoorEventType.DoorReopened:
                    domainActivity = new FieldPersonReOpenedAppLocker();
                    break;

                    case global::EvdaFen.Enums.AppLockerDoorEventType.DoorReclosed:
                       domainActivity = new FieldPersonReClosedAppLocker();
                       break;
 
                    default:
                       throw new InvalidOperationException("unknown AppLockerDoorEventType");
                }

                // DateTimeOffset.Parse uses the current culture, so the event time text must be in
                // a format that culture accepts.
                domainActivity.CorrelationId = Guid.Parse(activity.CorrelationId);
                domainActivity.EventSource = activity.EventSource;
                domainActivity.EventTime = DateTimeOffset.Parse(activity.EventTime);
                domainActivity.FieldPersonId = activity.FieldPersonId;
                domainActivity.LockId = activity.LockId;
                domainActivity.IsJobBasedCollection = activity.IsJobBasedCollection;
                domainActivities.Add(domainActivity);
            }

            return domainActivities;
        }

           
        /// <summary>
        /// Maps anonymous activity the same way, but there is no field person or
        /// job-based-collection flag to copy.
        /// </summary>
        public static List<AnonymousAppLockerActivity> Map(List<AnonymousAppLockActivity> rawData)
        {
            var domainActivities = new List<AnonymousAppLockerActivity>();

            foreach (var activity in rawData)
            {
                AnonymousAppLockerActivity domainActivity;

                switch (activity.EventType)
                {
                    case global::EvdaFen.Enums.AppLockerDoorEventType.DoorOpened:
                        domainActivity = new AnonymousOpenedAppLocker();
                        break;

                    case global::EvdaFen.Enums.AppLockerDoorEventType.DoorClosed:
                        domainActivity = new AnonymousClosedAppLocker();
                        break;

                    case global::EvdaFen.Enums.AppLockerDoorEventType.DoorReopened:
                        domainActivity = new AnonymousReOpenedAppLocker();
                        break;

                    case global::EvdaFen.Enums.AppLockerDoorEventType.DoorReclosed:
                        domainActivity = new AnonymousReClosedAppLocker();
                        break;

                    default:
                        throw new InvalidOperationException("unknown AppLockerDoorEventType");
                }

                domainActivity.CorrelationId = Guid.Parse(activity.CorrelationId);
                domainActivity.EventSource = activity.EventSource;
                domainActivity.EventTime = DateTimeOffset.Parse(activity.EventTime);
                domainActivity.LockId = activity.LockId;
                domainActivities.Add(domainActivity);
            }

            return domainActivities;
        }

        /// <summary>
        /// Chooses between just two classes: DoorClosed becomes a closed-door record and every
        /// other event type, including reopened and reclosed, becomes an opened-door record, so
        /// this overload never throws on the event type.
        /// </summary>
        public static List<FieldPersonAppLockerDoorActivity> Map(List<global::EvdaFen.SelfServe.App.Common.Data.FieldPersonAppLockerActivity> rawData)
        {
            var domainActivities = new List<FieldPersonAppLockerDoorActivity>();

            foreach (var activity in rawData)
            {
                FieldPersonAppLockerDoorActivity domainActivity;

                if (activity.EventType == EvdaFen.Enums.AppLockerDoorEventType.DoorClosed)
                {
                    domainActivity = new FieldPersonClosedAppLockerDoor();
                }
                else
                {
                    domainActivity = new FieldPersonOpenedAppLockerDoor();
                }

                domainActivity.CorrelationId = Guid.Parse(activity.CorrelationId);
                domainActivity.DoorConfigurationId = activity.DoorConfigurationId;
                // The integer door number is stored as text, so door 3 becomes "3".
                domainActivity.DoorId = activity.DoorNumber.ToString();
                domainActivity.EventSource = activity.EventSource;
                domainActivity.EventTime = DateTimeOffset.Parse(activity.EventTime);
                domainActivity.FieldPersonId = activity.FieldPersonId;
                domainActivity.KonnectLockId = activity.KonnectLockId;
                domainActivity.SiteId = activity.SiteId;
                domainActivities.Add(domainActivity);
            }

            return domainActivities;
        }

        /// <summary>
        /// Copies each locker state into a DoorStatus field by field with no parsing, keeping the
        /// input order.
        /// </summary>
        public static List<DoorStatus> Map(List<LockerState> rawData)
        {
            var doorStatusList = new List<DoorStatus>();

            foreach (var ls in rawData)
            {
                doorStatusList.Add(new DoorStatus
                {
                    CurrentDynamicState = ls.CurrentDynamicState,
                    LockId = ls?.LockId,
                    SiteId = ls?.SiteId,
                    DoorNumber = ls?.DoorNumber,
                    Timestamp = ls.Timestamp,
                });
            }

            return doorStatusList;
        }
    }
}
