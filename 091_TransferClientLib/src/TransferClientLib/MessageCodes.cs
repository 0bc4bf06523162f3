using System;

namespace TransferClientLib
{
    /// <summary>
    /// Message codes used by the transfer client
    /// </summary>
    public enum MessageCodes
    {
        /// <summary>
        /// Waiting for connecting.
        /// </summary>
        WAITING_FOR_CONNECTION = 1000,
        /// <summary>
        /// Upload is running.
        /// </summary>
        UPLOADING,
        /// <summary>
        /// Download is running.
        /// </summary>
        DOWNLOADING,
        /// <summary>
        /// Runtime is stopping.
        /// </summary>
        STOPPING_RUNTIME,
        /// <summary>
        /// Runtime is starting.
        /// </summary>
        STARTING_RUNTIME,
        /// <summary>
        /// Compatibility Checking.
        /// </summary>
        COMPATIBILITY_CHECKING,
        /// <summary>
        /// Backing up data.
        /// </summary>
        BACKING_UP_DATA,
        /// <summary>
        /// Updating OS.
        /// </summary>
        UPDATING_OS,
        /// <summary>
        /// Installing project.
        /// </summary>
        INSTALLING_PROJECT,
        /// <summary>
        /// Restoring data.
        /// </summary>
        RESTORING_DATA = 1010,
        /// <summary>
        /// Restoring OS.
        /// </summary>
        RESTORING_OS,
        /// <summary>
        /// Upload project with status information
        /// </summary>
        MSG_CODE_PRJ_SEND_BACK,
        /// <summary>
        /// Transfer successful.
        /// </summary>
        SUCCESSFUL = 1101,
        /// <summary>
        /// Transfer has been successful (Open Box).
        /// </summary>
        SUCCESSFUL_REBOOT,
        /// <summary>
        /// Download project has been successful.
        /// </summary>
        DOWNLOAD_PROJECT_SUCCESSFUL,
        /// <summary>
        /// The data has been successfully restored for All mode.
        /// </summary>
        DATA_RESTORED_SUCCESSFULLY,
        /// <summary>
        /// The data has been successfully restored for Data only mode.
        /// </summary>
        RESTORED_SUCCESSFULLY,
        /// <summary>
        /// login successful.
        /// </summary>
        LOGIN_SUCCESSFUL,
        /// <summary>
        /// back transfer successful.
        /// </summary>
        BACK_TRANSFER_SUCCESSFUL,
        /// <summary>
        /// Update OS has been successful.
        /// </summary>
        UPDATE_OS_END,
        /// <summary>
        /// Backup has been successful.
        /// </summary>
        BACKUP_END,
        /// <summary>
        /// Transfer error.
        /// </summary>
        TRANSFER_ERROR = 1200,
        /// <summary>
        /// Compatibility check failed.
        /// </summary>
        COMPATIBILITY_CHECK_FAILED,
        /// <summary>
        /// Version check failed.
        /// </summary>
        VERSION_CHECK_FAILED,
        /// <summary>
        /// Integrity check failed.
        /// </summary>
        INTEGRITY_CHECK_FAILED,
        /// <summary>
        /// Parameter is wrong.
        /// </summary>
        WRONG_PARAMETER,
        /// <summary>
        /// Server is abnormal.
        /// </summary>
        SERVER_IS_ABNORMAL,
        /// <summary>
        /// Parsing project file error.
        /// </summary>
        FILE_PARSING_ERROR,
        /// <summary>
        /// Download project failed.
        /// </summary>
        DOWNLOAD_PROJECT_FAILED = 1208,
        /// <summary>
        /// Update OS failed.
        /// </summary>
        UPDATE_OS_FAILED,
        /// <summary>
        /// Transfer progress is aborted with certain reason.
        /// </summary>
        TRANSFER_PROGRESS_ABORTED,
        /// <summary>
        /// A task is still running.
        /// </summary>
        OPERATION_IN_PROGRESS,
        /// <summary>
        /// Restore failed.
        /// </summary>
        RESTORE_FAILED,
        /// <summary>
        /// Restore failed and runtime is rebooting.
        /// </summary>
        RESTORE_FAILED_REBOOTING,
        /// <summary>
        /// Login error.
        /// </summary>
        LOGIN_ERROR,
        /// <summary>
        /// logged in status is expired.
        /// </summary>
        LOGIN_TIMEOUT,
        /// <summary>
        /// logged is locked.
        /// </summary>
        LOGIN_LOCKED,
        /// <summary>
        /// select project file not exists
        /// </summary>
        PROJECT_FILE_NOT_EXISTS,
        /// <summary>
        /// Unknown error.
        /// </summary>
        UNKNOWN_ERROR = 1999,
        /// <summary>
        /// The start value of the progress range value.
        /// </summary>
        PROGRESS_RANGE_START = 1000,
        /// <summary>
        /// The end value of the progress range value.
        /// </summary>
        PROGRESS_RANGE_END = 1100,
        /// <summary>
        /// Settings are invalid.
        /// </summary>
        NO_VALID_SETTINGS = 10001,
        /// <summary>
        /// Failed to connect.
        /// </summary>
        CONNECT_FAILED,
        /// <summary>
        /// Target is not correct.
        /// </summary>
        TARGET_WRONG_DEVICE,
        /// <summary>
        /// Update OS canceled.
        /// </summary>
        UPDATE_OS_CANCELED,
        /// <summary>
        /// Backup failed.
        /// </summary>
        BACKUP_FAILED,
        /// <summary>
        /// Backup canceled.
        /// </summary>
        BACKUP_CANCELED,
        /// <summary>
        /// Download project canceled.
        /// </summary>
        DOWNLOAD_PROJECT_CANCELED,
        /// <summary>
        /// Restore canceled.
        /// </summary>
        RESTORE_CANCELED,
        /// <summary>
        /// project upload is not supported
        /// </summary>
        NOT_SUPPORT_PROJECT_UPLOAD = 11000,
        /// <summary>
        /// Progress is running.
        /// </summary>
        PROGRESS_RUNNING = 50000,
        /// <summary>
        /// Project file is too large
        /// </summary>
        REQUESTENTITYTOOLARGE = 60000,
        /// <summary>
        /// Certificate is invalid.
        /// </summary>
        CERT_INVALID = 90000,
        /// <summary>
        /// Application occurs IO exception.
        /// </summary>
        IO_EXCEPTION = 91000
    }
}
