/*
 * Turns user feedback records into NotificationItem objects for the UI, returning null when no
 * notification should be shown. The public Convert tests the record against each known feedback
 * type in turn and passes it to the private overload for that type. Every overload stamps the item
 * with the store's object id and a local-time timestamp, then sets title, text, brush, severity,
 * dismissability and optional actions. Most overloads also look up the drive and its provider by
 * uid in the shared CloudDriveUI.Main.Store, and return null when the drive is absent or not
 * online.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using Microsoft.VisualBasic.CompilerServices;
using CloudDriveComm;
using CloudDriveUI;
using CoveUtil;
using CoveUtil.Extensions;
using CloudDriveComm.Info.UserFeedback;
using CloudDriveUI.DataInfo.UserFeedback.Actions;
using CloudDriveUI.Themes;
using CloudDriveComm.Info;
using CloudDriveUI.UI.Model;

namespace UserFeedbackNotifications
{
    /// <summary>
    /// Holds no state of its own; every conversion reads CloudDriveUI.Main.Store when it runs, so
    /// the same feedback can give different results as the store's drives, providers and volumes
    /// change.
    /// </summary>
    internal sealed class FeedbackNotificationConverter
    {
        public FeedbackNotificationConverter()
        {
        }

        /// <summary>
        /// Dispatches with a chain of "as" casts, so the first type matched in this order picks the
        /// overload. A subtype of a listed type is caught by that type's test, so a new subtype
        /// must be tested before its base type to get its own overload. Any type not listed gives
        /// null, and callers must treat null as "show nothing".
        /// </summary>
        public CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.UserFeedbackInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem result;
            CloudDriveComm.Info.UserFeedback.NeedsCleanupInfo needsCleanup = feedback as CloudDriveComm.Info.UserFeedback.NeedsCleanupInfo;
            if (needsCleanup != null)
            {
                result = Convert(needsCleanup);
            }
            else
            {
                CloudDriveComm.Info.UserFeedback.NotAuthorizedInfo notAuthorized = feedback as CloudDriveComm.Info.UserFeedback.NotAuthorizedInfo;
                if (notAuthorized != null)
                {
                    result = Convert(notAuthorized);
                }
                else
                {
                    CloudDriveComm.Info.UserFeedback.UnsafeStartInfo unsafeStart = feedback as CloudDriveComm.Info.UserFeedback.UnsafeStartInfo;
                    if (unsafeStart != null)
                    {
                        result = Convert(unsafeStart);
                    }
                    else
                    {
                        CloudDriveComm.Info.UserFeedback.LocalCloudPartDeleteErrorInfo deleteError = feedback as CloudDriveComm.Info.UserFeedback.LocalCloudPartDeleteErrorInfo;
                        if (deleteError != null)
                        {
                            result = Convert(deleteError);
                        }
                        else
                        {
                            CloudDriveComm.Info.UserFeedback.TaskEndedInfo taskEnded = feedback as CloudDriveComm.Info.UserFeedback.TaskEndedInfo;
                            if (taskEnded != null)
                            {
                                result = Convert(taskEnded);
                            }
                            else
                            {
                                CloudDriveComm.Info.UserFeedback.IoErrorInfo ioError = feedback as CloudDriveComm.Info.UserFeedback.IoErrorInfo;
                                if (ioError != null)
                                {
                                    result = Convert(ioError);
                                }
                                else
                                {
                                    CloudDriveComm.Info.UserFeedback.IoRecoveryInfo ioRecovery = feedback as CloudDriveComm.Info.UserFeedback.IoRecoveryInfo;
                                    if (ioRecovery != null)
                                    {
                                        result = Convert(ioRecovery);
                                    }
                                    else
                                    {
                                        CloudDriveComm.Info.UserFeedback.DriveUnmountableInfo unmountable = feedback as CloudDriveComm.Info.UserFeedback.DriveUnmountableInfo;
                                        if (unmountable != null)
                                        {
                                            result = Convert(unmountable);
                                        }
                                        else
                                        {
                                            CloudDriveComm.Info.UserFeedback.UpdateAvailableInfo updateAvailable = feedback as CloudDriveComm.Info.UserFeedback.UpdateAvailableInfo;
                                            if (updateAvailable != null)
                                            {
                                                result = Convert(updateAvailable);
                                            }
                                            else
                                            {
                                                CloudDriveComm.Info.UserFeedback.RemoteControlInfo remoteControl = feedback as CloudDriveComm.Info.UserFeedback.RemoteControlInfo;
                                                if (remoteControl != null)
                                                {
                                                    result = Convert(remoteControl);
                                                }
                                                else
                                                {
                                                    // Also reached for a null feedback, because "as"
                                                    // yields null for a null reference and every test
                                                    // fails.
                                                    result = null;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a non-dismissable notification explaining why a drive cannot be mounted, with
        /// actions chosen by the reason. Returns null when no drive in the store has the feedback's
        /// uid or the drive is not online.
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.DriveUnmountableInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem result;
            CloudDriveUI.UI.Model.NotificationItem item = new CloudDriveUI.UI.Model.NotificationItem();
            // Tag holds the store's id for this feedback object; every overload sets it the same
            // way.
            item.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            // The timestamp is converted with ToLocalTime for display; every overload does the
            // same.
            item.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            // The user cannot dismiss this item; it offers actions instead.
            item.CanDismiss = false;
            // SingleOrDefault gives null when no drive has this uid and throws
            // InvalidOperationException if more than one does, so drive uids must be unique in the
            // store.
            CloudDriveComm.Info.CloudDriveInfo drive = Enumerable.SingleOrDefault<CloudDriveComm.Info.CloudDriveInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveInfo>(false), x => x.Uid == feedback.CloudDriveUid);
            if (drive != null && drive.IsOnline)
            {
                // The provider may be null; every message below substitutes an empty string or "?"
                // for its name rather than failing.
                CloudDriveComm.Info.ProviderInfo provider = Enumerable.SingleOrDefault<CloudDriveComm.Info.ProviderInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveComm.Info.ProviderInfo>(false), x => x.ProviderUid == drive.ProviderUid);
                switch (feedback.UnmountableReason)
                {
                    // Missing key. The drive is described by name, or by its cloud part path when
                    // the name is empty. For example, provider "ProvA" and drive name "Docs" give
                    // "A ProvA cloud drive named Docs is encrypted..."; no provider, an empty name
                    // and path "P" give "A cloud drive stored at P is encrypted...".
                    case CloudDriveInfo.UnmountableReasons.NeedsEncryptionKey:
                        {
                            item.NotificationBrush = StaticStyles.WriteMapSliceBrush;
                            item.Severity = NotificationItem.Severities.High;
                            item.Title = "Encryption key needed";
                            object[] array = new object[2];
                            // The provider name carries its own trailing space because the
                            // template writes "{0}cloud drive" with no space between them, so a
                            // missing provider leaves just "A cloud drive".
                            array[0] = ((provider == null) ? "" : (provider.Name + " "));
                            // Operators.CompareString treats a null string as equal to "", so a
                            // null drive name also falls back to the cloud part path.
                            array[1] = ((Operators.CompareString(drive.Name, "", false) == 0) ? ("stored at " + drive.CloudPartPath) : ("named " + drive.Name));
                            item.Text = string.Format("A {0}cloud drive {1} is encrypted. You will need to unlock this drive in order to mount it.", array);
                            item.Actions = new ActionBase[]
                            {
                                new EnterEncryptionKeyAction(drive.Uid),
                                new DestroyDriveAction(drive.Uid)
                            };
                            break;
                        }
                    // Same wording rules as the missing-key case, but with an orange brush; it
                    // offers the same two actions, key entry and destroy.
                    case CloudDriveInfo.UnmountableReasons.WrongEncryptionKey:
                        {
                            item.NotificationBrush = Brushes.Orange;
                            item.Severity = NotificationItem.Severities.High;
                            item.Title = "Encryption key invalid";
                            object[] array2 = new object[2];
                            array2[0] = ((provider == null) ? "" : (provider.Name + " "));
                            array2[1] = ((Operators.CompareString(drive.Name, "", false) == 0) ? ("stored at " + drive.CloudPartPath) : ("named " + drive.Name));
                            item.Text = string.Format("The specified encryption key is invalid for a {0}cloud drive {1}. Enter a valid key to unlock this drive.", array2);
                            item.Actions = new ActionBase[]
                            {
                                new EnterEncryptionKeyAction(drive.Uid),
                                new DestroyDriveAction(drive.Uid)
                            };
                            break;
                        }
                    // Communication failure is Urgent and red; the error text, if there is any, is
                    // appended after the sentence.
                    case CloudDriveInfo.UnmountableReasons.CommError:
                        {
                            item.NotificationBrush = Brushes.Red;
                            item.Severity = NotificationItem.Severities.Urgent;
                            item.Title = "Drive mount error";
                            object[] array3 = new object[3];
                            array3[0] = ((provider == null) ? "" : (provider.Name + " "));
                            array3[1] = ((Operators.CompareString(drive.Name, "", false) == 0) ? ("stored at " + drive.CloudPartPath) : ("named " + drive.Name));
                            // A null, empty or whitespace-only error adds nothing. Otherwise the
                            // error goes through TrimNonPrintableAscii and gets one leading space,
                            // so it follows the period, e.g. "...communicating with the provider.
                            // Timeout".
                            array3[2] = (string.IsNullOrWhiteSpace(feedback.UnmountableError) ? "" : (" " + CoveUtil.Extensions.StrExtensions.TrimNonPrintableAscii(feedback.UnmountableError, true)));
                            item.Text = string.Format("A {0}cloud drive {1} could not be mounted due to a problem communicating with the provider.{2}", array3);
                            // Offers retry, reauthorize and destroy, in that order; the
                            // Unauthorized and ForceUnmounted reasons offer the same set.
                            item.Actions = new ActionBase[]
                            {
                                new RetryMountAction(drive.Uid),
                                new ReauthorizeMountAction(drive.Uid),
                                new DestroyDriveAction(drive.Uid)
                            };
                            break;
                        }
                    // Uses the drive's display name from GetName instead of the name-or-path
                    // phrasing, and "?" for an unknown provider, e.g. "Drive Docs is not
                    // authorized with ?."
                    case CloudDriveInfo.UnmountableReasons.Unauthorized:
                        {
                            item.NotificationBrush = Brushes.Red;
                            item.Severity = NotificationItem.Severities.Urgent;
                            item.Title = "Not authorized";
                            object[] array4 = new object[2];
                            // GetName takes the store, so the display name is built from store
                            // data rather than from the raw Name field used by the other reasons.
                            array4[0] = drive.GetName(CloudDriveUI.Main.Store);
                            array4[1] = ((provider != null) ? provider.Name : "?");
                            item.Text = string.Format("Drive {0} is not authorized with {1}.", array4);
                            item.Actions = new ActionBase[]
                            {
                                new RetryMountAction(drive.Uid),
                                new ReauthorizeMountAction(drive.Uid),
                                new DestroyDriveAction(drive.Uid)
                            };
                            break;
                        }
                    // The text needs only the drive's display name, passed as the single format
                    // argument.
                    case CloudDriveInfo.UnmountableReasons.ForceUnmounted:
                        {
                            item.NotificationBrush = Brushes.Red;
                            item.Severity = NotificationItem.Severities.Urgent;
                            item.Title = "Forced unmount";
                            item.Text = string.Format("Drive {0} was forced to unmount because it couldn't read data from the provider.", drive.GetName(CloudDriveUI.Main.Store));
                            item.Actions = new ActionBase[]
                            {
                                new RetryMountAction(drive.Uid),
                                new ReauthorizeMountAction(drive.Uid),
                                new DestroyDriveAction(drive.Uid)
                            };
                            break;
                        }
                    // Any reason not handled above gets a generic red Urgent message naming the
                    // reason through Str.ToHumanEnum, and only the destroy action.
                    default:
                        {
                            item.NotificationBrush = Brushes.Red;
                            item.Severity = NotificationItem.Severities.Urgent;
                            item.Title = "Drive mount error";
                            object[] array5 = new object[4];
                            array5[0] = ((provider == null) ? "" : (provider.Name + " "));
                            array5[1] = ((Operators.CompareString(drive.Name, "", false) == 0) ? ("stored at " + drive.CloudPartPath) : ("named " + drive.Name));
                            // The enum value is widened to long because ToHumanEnum is called with
                            // the numeric value.
                            array5[2] = CoveUtil.Str.ToHumanEnum<CloudDriveInfo.UnmountableReasons>((long)feedback.UnmountableReason);
                            // Here the error is neither whitespace-checked nor trimmed. A null
                            // error compares equal to "" and adds nothing; any other text gets one
                            // leading space.
                            array5[3] = ((Operators.CompareString(feedback.UnmountableError, "", false) == 0) ? "" : (" " + feedback.UnmountableError));
                            item.Text = string.Format("A {0}cloud drive {1} could not be mounted ({2}).{3}", array5);
                            item.Actions = new ActionBase[]
                            {
                                new DestroyDriveAction(drive.Uid)
                            };
                            break;
                        }
                }
                result = item;
            }
            else
            {
                // Drive missing or not online: no notification.
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Dismissable orange notice that a local cloud part directory could not be deleted. It
        /// looks up no drive, so it is produced even when no drive matches.
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.LocalCloudPartDeleteErrorInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem item = new CloudDriveUI.UI.Model.NotificationItem();
            item.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            item.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            item.CanDismiss = true;
            item.NotificationBrush = Brushes.Orange;
            item.Severity = NotificationItem.Severities.High;
            item.Title = "Delete error";
            // The path is quoted, e.g. "The local path "C:\Parts\A" could not be deleted. This
            // directory is no longer in use...".
            item.Text = string.Format("The local path \"{0}\" could not be deleted. This directory is no longer in use and can be deleted at any time.", feedback.CloudPartPath);
            return item;
        }

        /// <summary>
        /// Builds an "I/O error" notification. Its severity and wording depend on where the error
        /// happened (provider or local cloud part disk), the error type, and the resolution the
        /// feedback reports. Returns null for a missing or offline drive. The text is built
        /// paragraph by paragraph in a StringBuilder, with a blank line before each extra
        /// paragraph.
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.IoErrorInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem result;
            CloudDriveUI.UI.Model.NotificationItem item = new CloudDriveUI.UI.Model.NotificationItem();
            item.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            item.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            // Age is set only here and in the IoRecovery overload, as the feedback timestamp minus
            // the store's TimeUtc.
            item.Age = (feedback as UserFeedbackInfo).Timestamp - CloudDriveUI.Main.Store.TimeUtc;
            item.CanDismiss = true;
            CloudDriveComm.Info.CloudDriveInfo drive = Enumerable.SingleOrDefault<CloudDriveComm.Info.CloudDriveInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveInfo>(false), x => x.Uid == feedback.CloudDriveUid);
            if (drive != null && drive.IsOnline)
            {
                CloudDriveComm.Info.ProviderInfo provider = Enumerable.SingleOrDefault<CloudDriveComm.Info.ProviderInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveComm.Info.ProviderInfo>(false), x => x.ProviderUid == drive.ProviderUid);
                // Finds the local volume that holds the cloud part by volume id. FirstOrDefault
                // tolerates several matches, and a null volume is shown as "?" or left out below.
                CloudDriveComm.Info.BasicVolumeInfo volume = Enumerable.FirstOrDefault<CloudDriveComm.Info.BasicVolumeInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveComm.Info.BasicVolumeInfo>(true), x => x.Value.VolumeProperties.id == drive.CloudPartVolumeId);
                // Starting colour and severity come from the resolution: detach required gives
                // Critical red, slowed throttled I/O gives High orange, and anything else gives
                // Normal with the theme brush. The cloud-drive branch can later lower a
                // detach-required write to High orange.
                if (feedback.IoErrorResolution == IoErrorInfo.IoErrorResolutionTypes.DriveDetachRequired)
                {
                    item.NotificationBrush = Brushes.Red;
                    item.Severity = NotificationItem.Severities.Critical;
                }
                else if (feedback.IoErrorResolution == IoErrorInfo.IoErrorResolutionTypes.DiskThrottleIoSlowed)
                {
                    item.NotificationBrush = Brushes.Orange;
                    item.Severity = NotificationItem.Severities.High;
                }
                else
                {
                    item.NotificationBrush = StaticStyles.WriteMapSliceBrush;
                    item.Severity = NotificationItem.Severities.Normal;
                }
                // Default title; the local-disk branch changes it to "I/O throttled" for disk
                // throttle errors.
                item.Title = "I/O error";
                StringBuilder text = new StringBuilder();
                switch (feedback.IoErrorLocation)
                {
                    case IoErrorInfo.IoErrorLocations.CloudDrive:
                        {
                            object[] array = new object[5];
                            array[0] = drive.GetName(CloudDriveUI.Main.Store);
                            // Read errors say "downloading data from"; every other I/O type says
                            // "uploading data to".
                            array[1] = (feedback.IoType == IoErrorInfo.IoTypes.Read) ? "downloading data from" : "uploading data to";
                            array[2] = ((provider == null) ? "?" : provider.Name);
                            // Only a plain Timeout adds " in a timely manner"; CriticalTimeout
                            // gets its own paragraph below instead.
                            array[3] = (feedback.IoErrorType == IoErrorInfo.IoErrorTypes.Timeout) ? " in a timely manner" : "";
                            // The retry note appears only when no action is required. Example:
                            // drive "Docs", a read Timeout from "ProvA" with NoActionRequired
                            // gives "Cloud drive Docs is having trouble downloading data from
                            // ProvA in a timely manner. The operation is being retried."
                            array[4] = (feedback.IoErrorResolution != IoErrorInfo.IoErrorResolutionTypes.NoActionRequired) ? "" : " The operation is being retried.";
                            text.AppendLine(string.Format("Cloud drive {0} is having trouble {1} {2}{3}.{4}", array));
                            if (feedback.IoErrorType == IoErrorInfo.IoErrorTypes.CriticalTimeout)
                            {
                                text.AppendLine();
                                text.AppendLine("This is a critical I/O operation.");
                            }
                            // A null error message compares equal to "" and is skipped.
                            if (Operators.CompareString(feedback.ErrorMessage, "", false) != 0)
                            {
                                text.AppendLine();
                                text.AppendLine(string.Format("Error: {0}", feedback.ErrorMessage));
                            }
                            // A count of 0 or 1 adds nothing. Larger counts use "#,0", so 1234
                            // prints as "1,234" under an English culture, since string.Format uses
                            // the current culture.
                            if (feedback.ErrorCount > 1)
                            {
                                text.AppendLine();
                                text.AppendLine(string.Format("This error has occurred {0:#,0} times.", feedback.ErrorCount));
                            }
                            // Exactly one advice paragraph follows, chosen by error type. The
                            // connection and bandwidth hint is the fallback for every other type,
                            // CriticalTimeout included.
                            if (feedback.IoErrorType == IoErrorInfo.IoErrorTypes.Timeout)
                            {
                                text.AppendLine();
                                text.AppendLine(string.Format("This error can be caused by having insufficient bandwidth or bandwidth throttling.", new object[0]));
                            }
                            else if (feedback.IoErrorType == IoErrorInfo.IoErrorTypes.ChecksumFail)
                            {
                                text.AppendLine();
                                text.AppendLine(string.Format("Data in the cloud has changed from what was originally uploaded. Make sure that you only attach a cloud drive to one computer at a time.", new object[0]));
                                // The ignore-checksum action is offered only for a checksum
                                // failure that also requires detaching the drive; otherwise
                                // Actions stays unset.
                                if (feedback.IoErrorResolution == IoErrorInfo.IoErrorResolutionTypes.DriveDetachRequired)
                                {
                                    item.Actions = new ActionBase[]
                                    {
                                        new IgnoreChecksumAction(drive.Uid)
                                    };
                                }
                            }
                            else if (feedback.IoErrorType == IoErrorInfo.IoErrorTypes.ConcurrentModify)
                            {
                                text.AppendLine();
                                text.AppendLine(string.Format("Make sure that you only attach a cloud drive to one computer at a time.", new object[0]));
                            }
                            else
                            {
                                text.AppendLine();
                                text.AppendLine(string.Format("Make sure that you are connected to the Internet and have sufficient bandwidth available.", new object[0]));
                            }
                            // For detach-required errors, reads and critical timeouts add a
                            // stability warning and keep Critical red. Any other write is
                            // downgraded, with a note that data will be cached locally.
                            if (feedback.IoErrorResolution == IoErrorInfo.IoErrorResolutionTypes.DriveDetachRequired)
                            {
                                if (feedback.IoType == IoErrorInfo.IoTypes.Read || feedback.IoErrorType == IoErrorInfo.IoErrorTypes.CriticalTimeout)
                                {
                                    text.AppendLine();
                                    text.AppendLine(string.Format("Continuing to get this error can affect the stability of your cloud drive.", new object[0]));
                                }
                                else
                                {
                                    // Overrides the Critical red set from the resolution, so
                                    // detach-required non-critical writes end up High orange.
                                    item.NotificationBrush = Brushes.Orange;
                                    item.Severity = NotificationItem.Severities.High;
                                    text.AppendLine();
                                    text.AppendLine(string.Format("Your data will be cached locally if this persists.", new object[0]));
                                }
                            }
                            break;
                        }
                    // Local-disk errors. The opening sentence and error details are skipped only
                    // for DiskThrottle combined with DiskThrottleIoSlowed, which the throttle
                    // paragraphs below describe entirely.
                    case IoErrorInfo.IoErrorLocations.CloudDrivePart:
                        {
                            // Because of the OR, a DiskThrottle error with any other resolution,
                            // and every non-throttle error, still gets the opening sentence.
                            if (feedback.IoErrorType != IoErrorInfo.IoErrorTypes.DiskThrottle || feedback.IoErrorResolution != IoErrorInfo.IoErrorResolutionTypes.DiskThrottleIoSlowed)
                            {
                                object[] array2 = new object[4];
                                array2[0] = drive.GetName(CloudDriveUI.Main.Store);
                                array2[1] = (feedback.IoType == IoErrorInfo.IoTypes.Read) ? "reading data from" : "writing data to";
                                // The volume's name comes from GetName, or "?" when no volume
                                // matched, e.g. "Cloud drive Docs is having trouble writing data
                                // to the local disk ?."
                                array2[2] = ((volume == null) ? "?" : volume.GetName(CloudDriveUI.Main.Store));
                                array2[3] = (feedback.IoErrorType == IoErrorInfo.IoErrorTypes.Timeout) ? " in a timely manner" : "";
                                text.AppendLine(string.Format("Cloud drive {0} is having trouble {1} the local disk {2}{3}.", array2));
                                if (Operators.CompareString(feedback.ErrorMessage, "", false) != 0)
                                {
                                    text.AppendLine();
                                    text.AppendLine(string.Format("Error: {0}", feedback.ErrorMessage));
                                }
                                if (feedback.ErrorCount > 1)
                                {
                                    text.AppendLine();
                                    text.AppendLine(string.Format("This error has occurred {0:#,0} times.", feedback.ErrorCount));
                                }
                            }
                            // CriticalError adds two warnings: one about the local disk, one about
                            // data integrity.
                            if (feedback.IoErrorType == IoErrorInfo.IoErrorTypes.CriticalError)
                            {
                                text.AppendLine();
                                text.AppendLine(string.Format("If the problem continues, your local disk may be malfunctioning.", new object[0]));
                                text.AppendLine();
                                text.AppendLine(string.Format("Continuing to get this error can affect the data integrity of your cloud drive.", new object[0]));
                            }
                            else if (feedback.IoErrorType == IoErrorInfo.IoErrorTypes.DiskThrottle)
                            {
                                // Every DiskThrottle error is retitled, even when its resolution
                                // matches neither sub-case and no throttle paragraph is added.
                                item.Title = "I/O throttled";
                                if (feedback.IoErrorResolution == IoErrorInfo.IoErrorResolutionTypes.DiskThrottleIoSlowed)
                                {
                                    text.AppendLine();
                                    // The volume name is inserted with a leading space or dropped
                                    // entirely: volume "Data" gives "Your local disk Data is low
                                    // on disk space."; no volume gives "Your local disk is low on
                                    // disk space."
                                    text.AppendLine(string.Format("Your local disk{0} is low on disk space.", (volume == null) ? "" : (" " + volume.GetName(CloudDriveUI.Main.Store))));
                                    text.AppendLine();
                                    text.AppendLine(string.Format("As a result of this, writes to {0} are being slowed down.", drive.GetName(CloudDriveUI.Main.Store)));
                                    // The low-space slowdown is the only I/O error that cannot be
                                    // dismissed.
                                    item.CanDismiss = false;
                                }
                                else if (feedback.IoErrorResolution == IoErrorInfo.IoErrorResolutionTypes.DriveDetachRequired)
                                {
                                    text.AppendLine();
                                    // Running out of space with a required detach keeps the
                                    // Critical red set from the resolution.
                                    text.AppendLine(string.Format("Your local disk{0} has run out of disk space.", (volume == null) ? "" : (" " + volume.GetName(CloudDriveUI.Main.Store))));
                                    text.AppendLine();
                                    text.AppendLine(string.Format("Continuing to get this error can affect the data integrity of your cloud drive.", new object[0]));
                                }
                            }
                            break;
                        }
                }
                // AppendLine leaves a CR LF after the last paragraph, and TrimEnd strips it and
                // any other trailing CR or LF. A location handled by neither case leaves the
                // builder empty, so the text is empty.
                item.Text = text.ToString().TrimEnd(new char[]
                {
                    '\r',
                    '\n'
                });
                result = item;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Dismissable Normal-severity notice that a read or write against the provider failed and
        /// a duplicate part was used to complete it. Returns null for a missing or offline drive.
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.IoRecoveryInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem result;
            CloudDriveUI.UI.Model.NotificationItem item = new CloudDriveUI.UI.Model.NotificationItem();
            item.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            item.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            item.Age = (feedback as UserFeedbackInfo).Timestamp - CloudDriveUI.Main.Store.TimeUtc;
            item.CanDismiss = true;
            CloudDriveComm.Info.CloudDriveInfo drive = Enumerable.SingleOrDefault<CloudDriveComm.Info.CloudDriveInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveInfo>(false), x => x.Uid == feedback.CloudDriveUid);
            if (drive != null && drive.IsOnline)
            {
                CloudDriveComm.Info.ProviderInfo provider = Enumerable.SingleOrDefault<CloudDriveComm.Info.ProviderInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveComm.Info.ProviderInfo>(false), x => x.ProviderUid == drive.ProviderUid);
                item.NotificationBrush = StaticStyles.WriteMapSliceBrush;
                item.Severity = NotificationItem.Severities.Normal;
                item.Title = "Data duplication";
                StringBuilder text = new StringBuilder();
                // Read gives "read some data from"; any other type gives "write data to". Append
                // is used rather than AppendLine, so no trailing newline needs trimming, and the
                // blank line before the duplicate-part note is written into the format string.
                text.Append(string.Format("Cloud drive {0} could not {1} {2}.\r\n\r\nA duplicate part was used to complete the operation.", drive.GetName(CloudDriveUI.Main.Store), (feedback.IoType != IoRecoveryInfo.IoTypes.Read) ? "write data to" : "read some data from", (provider == null) ? "?" : provider.Name));
                // The count paragraph is added only above 1; the two AppendLine calls make the
                // blank line before it, e.g. "...complete the operation.\r\n\r\nThis occurred 3
                // times."
                if (feedback.ErrorCount > 1)
                {
                    text.AppendLine();
                    text.AppendLine();
                    text.Append(string.Format("This occurred {0:#,0} times.", feedback.ErrorCount));
                }
                item.Text = text.ToString();
                result = item;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Urgent, non-dismissable notice that a drive is not authorized with its provider. Returns
        /// null for a missing or offline drive, and shows a missing provider as "?".
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.NotAuthorizedInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem result;
            CloudDriveUI.UI.Model.NotificationItem item = new CloudDriveUI.UI.Model.NotificationItem();
            item.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            item.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            item.CanDismiss = false;
            CloudDriveComm.Info.CloudDriveInfo drive = Enumerable.SingleOrDefault<CloudDriveComm.Info.CloudDriveInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveInfo>(false), x => x.Uid == feedback.CloudDriveUid);
            if (drive != null && drive.IsOnline)
            {
                CloudDriveComm.Info.ProviderInfo provider = Enumerable.SingleOrDefault<CloudDriveComm.Info.ProviderInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveComm.Info.ProviderInfo>(false), x => x.ProviderUid == drive.ProviderUid);
                item.NotificationBrush = Brushes.Red;
                item.Severity = NotificationItem.Severities.Urgent;
                item.Title = "Not authorized";
                item.Text = string.Format("Drive {0} is not authorized with {1}.", drive.GetName(CloudDriveUI.Main.Store), (provider != null) ? provider.Name : "?");
                // Only ReauthorizeAction is offered here, whereas the Unauthorized unmount reason
                // offers ReauthorizeMountAction along with retry and destroy.
                item.Actions = new ActionBase[]
                {
                    new ReauthorizeAction(drive.Uid)
                };
                result = item;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// High-severity, non-dismissable notice that a drive needs to clean up data on its
        /// provider. Returns null for a missing or offline drive.
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.NeedsCleanupInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem result;
            CloudDriveUI.UI.Model.NotificationItem item = new CloudDriveUI.UI.Model.NotificationItem();
            item.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            item.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            item.CanDismiss = false;
            CloudDriveComm.Info.CloudDriveInfo drive = Enumerable.SingleOrDefault<CloudDriveComm.Info.CloudDriveInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveInfo>(false), x => x.Uid == feedback.CloudDriveUid);
            if (drive != null && drive.IsOnline)
            {
                CloudDriveComm.Info.ProviderInfo provider = Enumerable.SingleOrDefault<CloudDriveComm.Info.ProviderInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveComm.Info.ProviderInfo>(false), x => x.ProviderUid == drive.ProviderUid);
                item.NotificationBrush = StaticStyles.WriteMapSliceBrush;
                item.Severity = NotificationItem.Severities.High;
                item.Title = "Cleanup needed";
                item.Text = string.Format("Drive {0} needs to clean up data on {1}.", drive.GetName(CloudDriveUI.Main.Store), (provider != null) ? provider.Name : "?");
                // The cleanup action targets this drive's uid.
                item.Actions = new ActionBase[]
                {
                    new CleanupAction(drive.Uid)
                };
                result = item;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Dismissable High orange notice after an unsafe start. The drive lookup only supplies a
        /// name: IsOnline is not checked and a missing drive shows as "?", so this overload never
        /// returns null.
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.UnsafeStartInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem result = new CloudDriveUI.UI.Model.NotificationItem();
            result.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            result.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            result.CanDismiss = true;
            CloudDriveComm.Info.CloudDriveInfo drive = Enumerable.SingleOrDefault<CloudDriveComm.Info.CloudDriveInfo>(CloudDriveUI.Main.Store.GetObjects<CloudDriveInfo>(false), x => x.Uid == feedback.CloudDriveUid);
            result.NotificationBrush = Brushes.Orange;
            result.Severity = NotificationItem.Severities.High;
            // A full unsafe start takes priority, and the per-module flags are then ignored.
            if (feedback.UnsafeStart)
            {
                result.Title = "Unsafe shutdown";
                result.Text = string.Format("Drive {0} is being resynchronized with its provider due to a previous unsafe shutdown.", (drive != null) ? drive.GetName(CloudDriveUI.Main.Store) : "?");
            }
            else
            {
                // Collects the modules that ran recovery, in a fixed order. Example: Cache and
                // Write Map set give "Cache, Write Map". With no flag set, the join gives an empty
                // string and the text ends after the blank line.
                List<string> list = new List<string>();
                if (feedback.UnsafeStartCache)
                {
                    list.Add("Cache");
                }
                if (feedback.UnsafeStartReadMap)
                {
                    list.Add("Read Map");
                }
                if (feedback.UnsafeStartPinMap)
                {
                    list.Add("Pin Map");
                }
                if (feedback.UnsafeStartWriteMap)
                {
                    list.Add("Write Map");
                }
                // The format has no placeholders, so string.Format returns the title unchanged;
                // the same holds for the argument-free formats below.
                result.Title = string.Format("Startup recovery", new object[0]);
                result.Text = string.Format("These modules have performed startup recovery on drive {0}:\r\n\r\n{1}", (drive != null) ? drive.GetName(CloudDriveUI.Main.Store) : "?", string.Join(", ", list.ToArray()));
            }
            return result;
        }

        /// <summary>
        /// Notification for a finished task. Brush, severity and title first reflect success or
        /// failure; then the task name picks a description built from the matching task-state type.
        /// A state of an unexpected type leaves Text unset, and a final fallback supplies generic
        /// text. Three task names return null on success, so only their failures produce a
        /// notification.
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.TaskEndedInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem item = new CloudDriveUI.UI.Model.NotificationItem();
            item.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            item.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            item.CanDismiss = true;
            // Failure gives High orange "Error"; success gives Low grey "Complete". Some cases
            // below override this.
            if (feedback.WasError)
            {
                item.NotificationBrush = Brushes.Orange;
                item.Severity = NotificationItem.Severities.High;
                item.Title = "Error";
            }
            else
            {
                item.NotificationBrush = Brushes.Gray;
                item.Severity = NotificationItem.Severities.Low;
                item.Title = "Complete";
            }
            // Names are compared exactly and case-sensitively; an unlisted name goes straight to
            // the fallback text.
            string taskName = feedback.TaskName;
            switch (taskName)
            {
                case "DeleteCloudDrive":
                    {
                        // Only the state's type is checked; its contents are not used in the text.
                        if (feedback.TaskState is CloudDriveComm.Info.TaskStates.DeleteCloudDriveTaskState)
                        {
                            item.Text = string.Format("Delete a cloud drive.", new object[0]);
                        }
                        break;
                    }
                case "Resize":
                    {
                        CloudDriveComm.Info.TaskStates.ResizeTaskState resizeTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.ResizeTaskState;
                        if (resizeTaskState != null)
                        {
                            item.Text = string.Format("Resize drive {0} to {1}.", resizeTaskState.DriveName, CoveUtil.Str.ToHumanSize(resizeTaskState.NewSize, false));
                            // A successful resize whose volumes were not extended becomes a High
                            // orange "Warning" with advice appended. A failed resize keeps the
                            // error styling and gets no advice.
                            if (!feedback.WasError && resizeTaskState.ResultVolumeNotExtended)
                            {
                                item.Text = item.Text + "\r\n\r\nThe volumes on the resized disk could not be resized automatically. You can try to use Disk Management to manually resize your volumes.";
                                item.NotificationBrush = Brushes.Orange;
                                item.Severity = NotificationItem.Severities.High;
                                item.Title = "Warning";
                            }
                        }
                        break;
                    }
                case "Cleanup":
                    {
                        CloudDriveComm.Info.TaskStates.CleanupTaskState cleanupTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.CleanupTaskState;
                        if (cleanupTaskState != null)
                        {
                            item.Text = string.Format("Perform cleanup on {0}.", cleanupTaskState.DriveName);
                        }
                        break;
                    }
                case "QueryShrinkSize":
                    {
                        CloudDriveComm.Info.TaskStates.QueryShrinkSizeTaskState queryShrinkSizeTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.QueryShrinkSizeTaskState;
                        if (queryShrinkSizeTaskState != null)
                        {
                            item.Text = string.Format("Query drive {0} for maximum volume shrink size.", queryShrinkSizeTaskState.DriveName);
                            // The shrink note is added only when there is a result and it allows
                            // shrinking by more than zero.
                            if (queryShrinkSizeTaskState.ResultMinimumSize != null && queryShrinkSizeTaskState.ResultMinimumSize.MaximumShrinkSize > 0)
                            {
                                item.Text = item.Text + "\r\n\r\n" + string.Format("The volume on this drive can be shrunk by {0}.", CoveUtil.Str.ToHumanSize(queryShrinkSizeTaskState.ResultMinimumSize.MaximumShrinkSize, false));
                            }
                        }
                        break;
                    }
                case "LogOut":
                    {
                        CloudDriveComm.Info.TaskStates.LogOutTaskState logOutTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.LogOutTaskState;
                        if (logOutTaskState != null)
                        {
                            // Names the credential, not a drive.
                            item.Text = string.Format("Log out {0}.", logOutTaskState.CredentialName);
                        }
                        break;
                    }
                case "RetryMount":
                    {
                        CloudDriveComm.Info.TaskStates.RetryMountTaskState retryMountTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.RetryMountTaskState;
                        if (retryMountTaskState != null)
                        {
                            // A blank or whitespace drive name shows as "[Blank]".
                            item.Text = string.Format("Retry mounting drive {0}.", string.IsNullOrWhiteSpace(retryMountTaskState.DriveName) ? "[Blank]" : retryMountTaskState.DriveName);
                        }
                        break;
                    }
                case "PinDiskMetadata":
                    {
                        // Successful metadata pinning produces no notification; only failures are
                        // shown.
                        if (!feedback.WasError)
                        {
                            return null;
                        }
                        if (feedback.TaskState is CloudDriveComm.Info.TaskStates.PinDiskMetadataTaskState)
                        {
                            item.Text = string.Format("Pin data to the local cache.", new object[0]);
                        }
                        break;
                    }
                case "Destroy":
                    {
                        CloudDriveComm.Info.TaskStates.DestroyTaskState destroyTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.DestroyTaskState;
                        if (destroyTaskState != null)
                        {
                            item.Text = string.Format("Destroy drive {0}.", destroyTaskState.DriveName);
                        }
                        break;
                    }
                case "ModifyDrive":
                    {
                        CloudDriveComm.Info.TaskStates.ModifyDriveTaskState modifyDriveTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.ModifyDriveTaskState;
                        if (modifyDriveTaskState != null)
                        {
                            // Actions not listed here leave Text unset, so the generic completion
                            // text is used.
                            switch (modifyDriveTaskState.ModifyDriveAction)
                            {
                                case CloudDriveComm.Info.TaskStates.ModifyDriveTaskState.ModifyDriveActions.AssignDriveLetter:
                                    {
                                        // ResultText follows a blank line; if it is null, the
                                        // concatenation adds nothing after the blank line.
                                        item.Text = string.Format("Assign drive letter on drive {0}.", modifyDriveTaskState.DriveName) + "\r\n\r\n" + modifyDriveTaskState.ResultText;
                                        break;
                                    }
                                case CloudDriveComm.Info.TaskStates.ModifyDriveTaskState.ModifyDriveActions.UnassignDriveLetter:
                                    {
                                        item.Text = string.Format("Remove drive letter from drive {0}.", modifyDriveTaskState.DriveName);
                                        // When the letter is still in use, a force-unassign action
                                        // is offered for the same drive uid.
                                        if (modifyDriveTaskState.ResultUnassignInUse)
                                        {
                                            item.Actions = new ActionBase[]
                                            {
                                                new ForceUnassignDriveLetterAction(modifyDriveTaskState.DriveUid)
                                            };
                                        }
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                case "ReauthorizeMount":
                    {
                        CloudDriveComm.Info.TaskStates.ReauthorizeMountTaskState reauthorizeMountTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.ReauthorizeMountTaskState;
                        if (reauthorizeMountTaskState != null)
                        {
                            // ReauthorizeMount and Reauthorize give the same wording, each from
                            // its own state type.
                            item.Text = string.Format("Reauthorize drive {0} with {1}.", reauthorizeMountTaskState.DriveName, reauthorizeMountTaskState.ProviderName);
                        }
                        break;
                    }
                case "VerifyData":
                    {
                        CloudDriveComm.Info.TaskStates.VerifyDataTaskState verifyDataTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.VerifyDataTaskState;
                        if (verifyDataTaskState != null)
                        {
                            item.Text = string.Format("Verify data on drive {0}.", verifyDataTaskState.DriveName);
                        }
                        break;
                    }
                case "Unlock":
                    {
                        CloudDriveComm.Info.TaskStates.UnlockTaskState unlockTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.UnlockTaskState;
                        if (unlockTaskState != null)
                        {
                            item.Text = string.Format("Unlock drive {0}.", unlockTaskState.DriveName);
                        }
                        break;
                    }
                case "SetReadOnly":
                    {
                        CloudDriveComm.Info.TaskStates.SetReadOnlyTaskState setReadOnlyTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.SetReadOnlyTaskState;
                        if (setReadOnlyTaskState != null)
                        {
                            item.Text = string.Format("Set read-only on drive {0} to {1}.", setReadOnlyTaskState.DriveName, setReadOnlyTaskState.IsReadOnly);
                            if (setReadOnlyTaskState.ResultAccessDenied)
                            {
                                // Access denied offers a forced retry that carries the same
                                // requested read-only value.
                                item.Actions = new ActionBase[]
                                {
                                    new ForceSetReadOnlyAction(setReadOnlyTaskState.DriveUid, setReadOnlyTaskState.IsReadOnly)
                                };
                            }
                        }
                        break;
                    }
                case "Reauthorize":
                    {
                        CloudDriveComm.Info.TaskStates.ReauthorizeTaskState reauthorizeTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.ReauthorizeTaskState;
                        if (reauthorizeTaskState != null)
                        {
                            item.Text = string.Format("Reauthorize drive {0} with {1}.", reauthorizeTaskState.DriveName, reauthorizeTaskState.ProviderName);
                        }
                        break;
                    }
                case "Rename":
                    {
                        CloudDriveComm.Info.TaskStates.RenameTaskState renameTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.RenameTaskState;
                        if (renameTaskState != null)
                        {
                            // Blank or whitespace names show as "[Blank]", e.g. renaming "" to
                            // "Docs" reads "Renamed drive [Blank] to Docs."
                            item.Text = string.Format("Renamed drive {0} to {1}.", string.IsNullOrWhiteSpace(renameTaskState.OldDriveName) ? "[Blank]" : renameTaskState.OldDriveName, string.IsNullOrWhiteSpace(renameTaskState.NewDriveName) ? "[Blank]" : renameTaskState.NewDriveName);
                        }
                        break;
                    }
                case "SetDuplication":
                    {
                        CloudDriveComm.Info.TaskStates.SetDuplicationTaskState setDuplicationTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.SetDuplicationTaskState;
                        if (setDuplicationTaskState != null)
                        {
                            // The count is prefixed with "x", so 2 reads "to x2".
                            item.Text = string.Format("Set data duplication on drive {0} to x{1}.", setDuplicationTaskState.DriveName, setDuplicationTaskState.DuplicationCount);
                        }
                        break;
                    }
                case "RefreshProviderCredential":
                    {
                        // A successful credential refresh is suppressed, as with metadata pinning.
                        if (!feedback.WasError)
                        {
                            return null;
                        }
                        CloudDriveComm.Info.TaskStates.RefreshProviderCredentialTaskState refreshProviderCredentialTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.RefreshProviderCredentialTaskState;
                        if (refreshProviderCredentialTaskState != null)
                        {
                            item.Text = string.Format("Refresh {0} on {1}.", refreshProviderCredentialTaskState.CredentialName, refreshProviderCredentialTaskState.ProviderName);
                        }
                        break;
                    }
                case "CreateCloudPart":
                    {
                        CloudDriveComm.Info.TaskStates.CreateCloudPartTaskState createCloudPartTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.CreateCloudPartTaskState;
                        if (createCloudPartTaskState != null)
                        {
                            // A size of 0 gives the attach-to-existing text; any other size is
                            // shown through Str.ToHumanSize as create or attach.
                            if (createCloudPartTaskState.Size == 0)
                            {
                                item.Text = item.Text + string.Format("Attach to an existing cloud drive.", new object[0]);
                            }
                            else
                            {
                                item.Text = string.Format("Create / attach {0} cloud drive.", CoveUtil.Str.ToHumanSize(createCloudPartTaskState.Size, false));
                            }
                        }
                        break;
                    }
                case "Connect":
                    {
                        CloudDriveComm.Info.TaskStates.ConnectTaskState connectTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.ConnectTaskState;
                        if (connectTaskState != null)
                        {
                            item.Text = string.Format("Connect \"{0}\" to {1}.", connectTaskState.SecretName, connectTaskState.ProviderName);
                        }
                        break;
                    }
                case "SetCacheSize":
                    {
                        CloudDriveComm.Info.TaskStates.SetCacheSizeTaskState setCacheSizeTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.SetCacheSizeTaskState;
                        if (setCacheSizeTaskState != null)
                        {
                            // The new cache size is shown through Str.ToHumanSize.
                            item.Text = string.Format("Set cache size on {0} to {1}.", setCacheSizeTaskState.DriveName, CoveUtil.Str.ToHumanSize(setCacheSizeTaskState.NewCacheSize, false));
                        }
                        break;
                    }
                case "ClearCache":
                    {
                        CloudDriveComm.Info.TaskStates.ClearCacheTaskState clearCacheTaskState = feedback.TaskState as CloudDriveComm.Info.TaskStates.ClearCacheTaskState;
                        if (clearCacheTaskState != null)
                        {
                            item.Text = string.Format("Clear cache on {0}.", clearCacheTaskState.DriveName);
                        }
                        break;
                    }
                case "Unmount":
                    {
                        // Only the state's type is checked; the detach text names no drive.
                        if (feedback.TaskState is CloudDriveComm.Info.TaskStates.UnmountTaskState)
                        {
                            item.Text = string.Format("Detach a cloud drive.", new object[0]);
                        }
                        break;
                    }
                case "ValidateLogins":
                    {
                        // A successful login validation is suppressed as well.
                        if (!feedback.WasError)
                        {
                            return null;
                        }
                        if (feedback.TaskState is CloudDriveComm.Info.TaskStates.ValidateLoginsTaskState)
                        {
                            item.Text = string.Format("Validate existing credentials with the provider.", new object[0]);
                        }
                        break;
                    }
            }
            // Runs after the switch, so unknown names, unexpected state types and unhandled modify
            // actions still get text. A Text that is still null compares equal to "" here.
            if (Operators.CompareString(item.Text, "", false) == 0)
            {
                if (feedback.WasError)
                {
                    item.Text = "Task failed.";
                }
                else
                {
                    item.Text = "Task completed successfully.";
                }
            }
            // A non-empty task error message follows a blank line after the description, on
            // success and failure alike.
            if (Operators.CompareString(feedback.TaskErrorMessage, "", false) != 0)
            {
                item.Text = item.Text + "\r\n\r\n" + feedback.TaskErrorMessage;
            }
            return item;
        }

        /// <summary>
        /// Green, Background-severity, non-dismissable notice that a newer version exists, with the
        /// update action attached.
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.UpdateAvailableInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem item = new CloudDriveUI.UI.Model.NotificationItem();
            item.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            item.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            item.CanDismiss = false;
            item.NotificationBrush = Brushes.Green;
            item.Severity = NotificationItem.Severities.Background;
            item.Title = "Update available";
            // A null LatestVersion is shown as "?".
            item.Text = string.Format("An update is available to TeldeTo CloudDrive (version {0}).", feedback.LatestVersion ?? "?");
            item.Actions = new ActionBase[]
            {
                new UpdateAction()
            };
            return item;
        }

        /// <summary>
        /// Dismissable High orange error for a failed attempt to turn on remote control; it needs
        /// no store lookup beyond the object id.
        /// </summary>
        private CloudDriveUI.UI.Model.NotificationItem Convert(CloudDriveComm.Info.UserFeedback.RemoteControlInfo feedback)
        {
            CloudDriveUI.UI.Model.NotificationItem item = new CloudDriveUI.UI.Model.NotificationItem();
            item.Tag = CloudDriveUI.Main.Store.GetObjectId(feedback);
            item.TimeStamp = (feedback as UserFeedbackInfo).Timestamp.ToLocalTime();
            item.CanDismiss = true;
            item.NotificationBrush = Brushes.Orange;
            item.Severity = NotificationItem.Severities.High;
            item.Title = "Remote control error";
            // A null error message is shown as "?".
            item.Text = string.Format("Cannot turn on remote control: {0}", feedback.ErrorMessage ?? "?");
            return item;
        }
    }
}
