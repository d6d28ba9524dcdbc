/*
 * User-facing message texts for errors, connectivity, sync, trips, messages, logs, signatures and
 * documents; some carry composite-format placeholders.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    /// <summary>
    /// Message text.
    /// </summary>
    public static class Message
    {
        public const string CurrentLocationIsUndefined = @"Your current location is undefined";
        public const string NoSearchResults = @"No items to display";
        /// <summary>
        /// Composite format: an order id of 42 gives Order # 42.
        /// </summary>
        public const string TripOrderId = @"Order # {0}";

        /// <summary>
        /// Shown when the current agent lacks a phone number, web site or postal code.
        /// </summary>
        public const string NoPhoneNumber = @"Current agent does not set telephone number.";
        public const string NoWebSite = @"Current agent does not set web site.";
        public const string NoPostalCode = @"Current agent does not set postal code.";
        
        public const string DdUpdated = @"Database updated";

        /// <summary>
        /// The {0} after the newline takes error detail, so the text reads as a short apology with
        /// the detail on its own line.
        /// </summary>
        public const string ExceptionOccuredDuringRegistration =
            "Sorry, some error occurred during registration, try later\n{0}";

        /// <summary>
        /// Sign-up blocked because the connection is missing.
        /// </summary>
        public const string CannotSignUpNow = @"Can't sign up right now, check your internet connection.";

        /// <summary>
        /// Generic sync failure; the ErrorOn entries below name the specific sync step that failed.
        /// </summary>
        public const string ErrorOccureDuringSync =
            @"Some error occurred during synchronization.";

        /// <summary>
        /// Forgot-password results: sent, address not registered, or unable to send for lack of
        /// connection.
        /// </summary>
        public const string EmailWillBeSent = @"Email will be sent to you in a few minutes";
        public const string EmailNotFound = @"Email not found. User with this email wasn't regestered in BelraNia";
        public const string CannotSentEmail = @"Can't send email. Check your internet connection and try again";

        /// <summary>
        /// Validation text for an empty login or password.
        /// </summary>
        public const string LoginAndPasswordRequired = @"Fields login and password are required!";

        /// <summary>
        /// Same pattern as the registration text: {0} is detail placed on a second line.
        /// </summary>
        public const string ExceptionOnAuthz =
            "Sorry, some error occurred during authorization, try later\n{0}";
        /// <summary>
        /// Authorization failures: Facebook, wrong credentials and a generic error, followed by one
        /// error per synchronized data kind.
        /// </summary>
        public const string ErrorOnFacebookAuthz = @"Some error occurred during facebook authorization, please try later.";
        public const string InvalidPassword = @"Username or password is incorrect";
        public const string ErrorOnAuthz = @"Some error occurred during authorization, try later.";
        public const string ErrorOnSyncLogs = @"Some error occurred during logs synchronization.";
        public const string ErrorOnGetTripsAndStops = @"Some error occurred while synchronizing trips and stops.";
        public const string ErrorOnGetMessages = @"Some error occurred while synchronizing messages.";
        public const string ErrorOnGetDvirs = @"Some error occurred while synchronizing DVIRs.";
        public const string ErrorOnGetDocuments = @"Some error occurred while synchronizing documents.";
        public const string ErrorOnGetImages = @"Some error occurred while synchronizing images.";
        
        /// <summary>
        /// Time zone change failure, again with detail placed after the newline.
        /// </summary>
        public const string ExceptionOnChangingHomeTerminalTimezone =
            "Sorry, some error occurred during changing Home Terminal Timezone, try later\n{0}";
        public const string CannotGetFacebookEmail = @"Can't get your email. Please, confirm the email for facebook and try again.";
        
        /// <summary>
        /// Connectivity lost and restored notices; the restored one is named
        /// IternetConnectionAvailableNow.
        /// </summary>
        public const string InternetConnectionUnavailableNow = @"No internet connection right now!";
        public const string IternetConnectionAvailableNow = @"Connection to the internet is available now";
        
        public const string ConnectToNetwork = @"Please connect to the network!";
        /// <summary>
        /// Asks before logging out when unsynchronized data is present; the expected answers are
        /// yes or no.
        /// </summary>
        public const string UnsyncDataExistsDoSignOutNow = @"Unsynchronized data exists. Would you like to synchronize and log out?";
        public const string ComingSoon = @"Coming soon";
        public const string ErrorOccuredDuringTripsLoadTryLater = @"Some error occurred during trips loading, try later.";

        /// <summary>
        /// Single-trip load failures, with and without a connection, as opposed to the trip-list
        /// texts around them.
        /// </summary>
        public const string ErrorOccuredDuringTripLoadTryLater = @"Some error occurred during trip loading, try later.";
        public const string CannotLoadNewTripsInternetUnavailable = @"Internet connection unavailable. Can't load new trips";
        public const string CannotLoadTripUnavailableConnection = @"Internet connection unavailable. Can't load this trip.";
        public const string ErrorOccurredDuringTripsLoad =
            @"Some error occurred during trip load.";

        // Task statuses
        public const string TaskAccepted = @"Accepted successfully";
        /// <summary>
        /// Trip status change results: four success texts, one generic failure, and one that
        /// suggests another trip may already be in progress.
        /// </summary>
        public const string TaskDeclined = @"Declined successfully";
        public const string TaskCompleted = @"Completed successfully";
        public const string TaskStarted = @"Started successfully";
        public const string CannotChangeTaskStatus = @"Unable to change trip status";
        public const string TripAlreadyStarted = @"Unable to change trip status. Do you have a trip already in progress?";

        /// <summary>
        /// The text's 14 + 1 days equals the 15 in the constant name; keep both in step if the
        /// offline window changes.
        /// </summary>
        public const string CannotDisplayDataEarlierThan15DaysWithoutInternetConnection = @"We can't display data earlier than 14 + 1 day from current day without internet connection";
        /// <summary>
        /// Message loading failures, with a separate text when there is no connection.
        /// </summary>
        public const string ErrorOccurredDuringMessageLoad = @"Some error occurred during message loading, try later.";
        public const string ErrorOccurredCannotLoadMessage = @"Some error occurred, can't load messages.";
        public const string CannotLoadMessagesUnavailableConnection = @"Internet connection unavailable. Can't load new messages.";
        public const string PleaseConnectToNetwork = @"Please, connect to some network.";
        /// <summary>
        /// Shown as advice when location cannot be read; it recommends, rather than requires,
        /// location services.
        /// </summary>
        public const string CannotGetLocationCheckGps = @"For best performance, we recommend Location Services turned on.";
        /// <summary>
        /// Confirmation statement shown when signing a log.
        /// </summary>
        public const string SignLogConfirmation = @"I confirm that this log is correct";
        public const string SomeErrorOccuredTryLater = @"Some error occurred. Try later";
        /// <summary>
        /// Day data and log event save failures, both suggesting a retry.
        /// </summary>
        public const string CannotGetDataForThisDay = @"Can't get data for this day. Try later.";
        public const string CannotSaveLogEvents = @"Can't save changes in log events right now. Try later.";
        /// <summary>
        /// Asks the holder to return the device to the driver.
        /// </summary>
        public const string ReturnDeviceToDriver = @"Please return the device to the driver";

        /// <summary>
        /// Check-in failure, then profile change failure with {0} detail on its own line.
        /// </summary>
        public const string ErrorOccuredDuringCheckIn = @"Error occured during check in.";
        public const string ErrorOccureDuringChangingProfileTryLater = "Sorry, some error occurred during changing user profile, try later\n{0}";
        /// <summary>
        /// Refusal to sign the log of the current day.
        /// </summary>
        public const string CannotSignLogForCurrentDay = @"Cannot sign log for current day.";

        /// <summary>
        /// Signature storage and upload texts, including a refusal when a signature fails the UETA
        /// check.
        /// </summary>
        public const string CannotSaveSignatureBecauseOfExtStorage = @"Cannot save signature because external storage not available.";
        public const string SignatureSaved = @"Signature Saved.";

        public const string CannotSendSignatureWithoutInternetConnection = @"Can not send signature to service without internet connection. You can use signature after synchronization.";
        public const string NoSignatureToSave = @"No signature to save.";
        public const string SignatureIsNotAccordingToUeta = @"This signature is not according to UETA. Result not saved. Try again.";
        public const string DbWillBeUpdated = @"Local database will be updated.";
        public const string SyncFailed = @"Synchronization failed";
        /// <summary>
        /// Shown when the print or send selection is empty.
        /// </summary>
        public const string NoDaysSelectedToPrintOrSendLog = @"Please choose at least one day to print/send log!";

        /// <summary>
        /// Shown after the first tap of a two-tap go-home gesture.
        /// </summary>
        public const string TapOneMoreTimeToGoHome = @"Tap one more time to go to home screen";

        public const string OverviewScreenMessageText = @"Welcome to the BETA version of BelraNia. Please send comments and feedback to: feedback@fleetapp.example";

        public const string LogIsNotReady = "Log Is Not Ready To Sign\n\u000B\u000BYou are missing some information on this log.";
        public const string FillHeader = "Fill in header to complete.";
        public const string DontHaveSignature = "You don't have any signature to use.";

        /// <summary>
        /// Shown for features that need a registered account.
        /// </summary>
        public const string RequiresRegistration = "This feature requires registration.";
        /// <summary>
        /// Document and image sync, sharing and loading failures, ending with the missing or
        /// corrupt signature notice.
        /// </summary>
        public const string ErrorOccurredDuringImageSync = "An error occurred during image sync. Please try again later.";
        public const string ErrorOccurredDuringDocumentShare = "An error occurred while sharing documents. Please try again later.";
        public const string ErrorOccurredDuringDocumentSync = "An error occurred during document sync. Please try again later.";
        public const string ErrorOccuredDuringDocumentsLoadTryLater = "An error occurred while loading documents. Please try again later.";
        public const string CannotLoadNewDocumentsInternetUnavailable = "Unabled to load new documents. Internet connection unavailble.";
        public const string MissingOrCorruptSignature = "Signature image is missing or corrupt. Please recreate your signature.";
    }
}
