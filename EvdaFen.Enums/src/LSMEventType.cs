namespace EvdaFen.Enums
{
    /// <summary>
    /// Numeric values are the event codes exchanged with lockers, so a member's value must never be
    /// changed or reused for a different meaning. Several codes carry two names: DirtyLocker and
    /// LockerDoorsDirty share 112, DoorAlreadyDelivered and BarcodeRejected share 117, and
    /// DoorBackInServiceByOperator and DoorBackInService share 504. Parsing such a code back into
    /// this enum and calling ToString yields only one of its names, so code must compare numeric
    /// values rather than names. Codes are sparse, with gaps such as 121 to 125, 165 and 168, and
    /// casting an unlisted code succeeds but matches no member and is not caught by the cast.
    /// Unknown is zero, which is also the default value of an unassigned field of this type, so a
    /// zero here may mean that no event was set at all. The members are not in numeric order: 448
    /// to 502 appear after 486, so new members should be placed by value and checked against
    /// existing numbers before adding, because the compiler accepts duplicate values without any
    /// warning.
    /// </summary>
    public enum LSMEventType
    {
        // 0
        Unknown = 0,

        /// <summary>
        /// Code: 101
        /// </summary>
        DoorBlocked = 101,

        /// <summary>
        /// Code: 102
        /// </summary>
        DoorBreakIn = 102,

        /// <summary>
        /// Code: 103
        /// </summary>
        DoorOverdue = 103,

        /// <summary>
        /// Code: 104
        /// </summary>
        DoorOverdueOutOfService = 104,

        /// <summary>
        /// Code: 105
        /// </summary>
        DoorRelock = 105,

        /// <summary>
        /// Code: 106
        /// </summary>
        DoorCaptorMalfunction = 106,

        /// <summary>
        /// Code: 107
        /// </summary>
        LockSystemTimeoutStart = 107,

        /// <summary>
        /// Code: 108
        /// </summary>
        LockSystemTimeoutEnd = 108,

        /// <summary>
        /// Code: 109
        /// </summary>
        LockShutTimeout = 109,

        /// <summary>
        /// Code: 110
        /// </summary>
        UncompletedDelivery = 110,

        /// <summary>
        /// Code: 111
        /// </summary>
        DamagedLocker = 111,

        /// <summary>
        /// Code: 112
        /// </summary>
        DirtyLocker = 112,
        
        /// <summary>
        /// Code: 112
        /// </summary>
        LockerDoorsDirty = 112,

        /// <summary>
        /// Code: 113
        /// </summary>
        LockerFull = 113,

        /// <summary>
        /// Code: 114
        /// </summary>
        LockerTooHigh = 114,

        /// <summary>
        /// Code: 115
        /// </summary>
        EndOfOverdueByLocker = 115,

        /// <summary>
        /// Code: 116
        /// </summary>
        DoorFull = 116,

        /// <summary>
        /// Code: 117
        /// </summary>
        DoorAlreadyDelivered = 117,
        
        /// <summary>
        /// Code: 117
        /// </summary>
        BarcodeRejected = 117,

        /// <summary>
        /// Code: 118
        /// </summary>
        DoorEmergencyOpeningUnauthorized = 118,

        /// <summary>
        /// Code: 119
        /// </summary>
        LockerTooSmall = 119,

        /// <summary>
        /// Code: 120
        /// </summary>
        ModuleBreakIn = 120,

        /// <summary>
        /// Code: 126
        /// </summary>
        DateOfBirthEnteredByCustomer = 126,

        /// <summary>
        /// Code: 127
        /// </summary>
        DateOfBirthCheckFailed = 127,

        /// <summary>
        /// Code: 128
        /// </summary>
        DateOfBirthCheckFailedCollectionBarred = 128,

        /// <summary>
        /// Code: 129
        /// </summary>
        ParcelNoChangeDoor = 129,

        /// <summary>
        /// Event Id 130
        /// Category LSW
        /// </summary>
        SoftwareWarmBootAllDoorsLost = 130,

        /// <summary>
        /// Event Id 131
        /// Category LSW
        /// </summary>
        SoftwareWarmBootByWatchdog = 131,

        /// <summary>
        /// Event Id 132
        /// Category LSW
        /// </summary>
        ScreenProblem = 132,

        /// <summary>
        /// Event Id 133
        /// Category LSW
        /// </summary>
        DoorCondemnedCodeCollision = 133,

        /// <summary>
        /// Event Id 134
        /// Category LSW
        /// </summary>
        LockerTooLow = 134,

        /// <summary>
        /// Event Id 135
        /// Category LSW
        /// </summary>
        DoorEmptyForCollection = 135,

        /// <summary>
        /// Event Id 136
        /// Category LSW
        /// </summary>
        NoDoorAvailableForDropOff = 136,

        /// <summary>
        /// Event Id 137
        /// Category LSW
        /// </summary>
        DoorDoesNotClose = 137,

        /// <summary>
        /// Event Id 138
        /// Category LSW
        /// </summary>
        ThereIsAnotherProblem = 138,

        /// <summary>
        /// Event Id 139
        /// Category LSW
        /// </summary>
        DoorEmptyForDropOffCollection = 139,

        /// <summary>
        /// Event Id 140
        /// Category LSW
        /// </summary>
        KeyboardJammed = 140,

        /// <summary>
        /// Event Id 141
        /// Category LSW
        /// </summary>
        EndOfKeyboardJammed = 141,

        /// <summary>
        /// Event Id 142
        /// Category LSW
        /// </summary>
        DesynchroDetectedOnEndUserScreen = 142,

        /// <summary>
        /// Event Id 143
        /// Category LSW
        /// </summary>
        DesynchroDetectedOnIdleScreen = 143,

        /// <summary>
        /// Event Id 144
        /// Category LSW
        /// </summary>
        SecurityAgentWorkProcessStart = 144,

        /// <summary>
        /// Event Id 145
        /// Category LSW
        /// </summary>
        SecurityAgentWorkProcessEnd = 145,

        /// <summary>
        /// Event Id 146
        /// Category LSW
        /// </summary>
        SecurityAgentWorkProcessParcelNotReloaded = 146,

        /// <summary>
        /// Event Id 147
        /// Category LSW
        /// </summary>
        ParcelChangeDoor = 147,

        /// <summary>
        /// Event Id 150
        /// Category LSM
        /// </summary>
        PowerFailureStart = 150,

        /// <summary>
        /// Event Id 151
        /// Category LSM
        /// </summary>
        PowerFailureEnd = 151,

        /// <summary>
        /// Event Id 152
        /// Category LSM
        /// </summary>
        TransmissionBufferSaturationStart = 152,

        /// <summary>
        /// Event Id 153
        /// Category LSM
        /// </summary>
        ReceptionBufferSaturation = 153,

        /// <summary>
        /// Event Id 154
        /// Category LSM
        /// </summary>
        InvalidNumberOfCharacters = 154,

        /// <summary>
        /// Event Id 155
        /// Category LSM
        /// </summary>
        InvalidCharacter = 155,

        /// <summary>
        /// Event Id 156
        /// Category LSM
        /// </summary>
        InvalidCharacterFormat = 156,

        /// <summary>
        /// Event Id 157
        /// Category LSM
        /// </summary>
        WarmBoot = 157,

        /// <summary>
        /// Event Id 158
        /// Category LSM
        /// </summary>
        SoftwareColdBoot = 158,

        /// <summary>
        /// Event Id 159
        /// Category LSM
        /// </summary>
        HardwareColdBoot = 159,

        /// <summary>
        /// Event Id 160
        /// Category LSM
        /// </summary>
        WrongEmployeeId = 160,

        /// <summary>
        /// Event Id 161
        /// Category LSM
        /// </summary>
        TransmissionBufferSaturationEnd = 161,

        /// <summary>
        /// Event Id 162
        /// Category LSM
        /// </summary>
        UnknownEmployeeId = 162,

        /// <summary>
        /// Event Id 163
        /// Category LSM
        /// </summary>
        WebServicesTimeoutResetThread = 163,

        /// <summary>
        /// Event Id 164
        /// Category LSM
        /// </summary>
        CustomerCodeReloadFailed = 164,

        /// <summary>
        /// Event Id 166
        /// Category LSM
        /// </summary>
        WebServicesTimeoutResetApplication = 166,

        /// <summary>
        /// Event Id 167
        /// Category LSM
        /// </summary>
        UncompletedEmployeeFunction = 167,

        /// <summary>
        /// Event Id 169
        /// Category LSM
        /// </summary>
        BackupRAMWriteMalfunction = 169,

        /// <summary>
        /// Event Id 170
        /// Category LSM
        /// </summary>
        BOOTPRestart = 170,

        /// <summary>
        /// Event Id 171
        /// Category LSM
        /// </summary>
        DownloadingSoftwareUpgrade = 171,

        /// <summary>
        /// Event Id 172
        /// Category LSM
        /// </summary>
        InternalRestartRequest = 172,

        /// <summary>
        /// Event Id 173
        /// Category LSM
        /// </summary>
        SoftwareUpgradePathSyntaxError = 173,

        /// <summary>
        /// Event Id 174
        /// Category LSM
        /// </summary>
        TFTPTransferError = 174,

        /// <summary>
        /// Event Id 175
        /// Category LSM
        /// </summary>
        UnknownFlashComponent = 175,

        /// <summary>
        /// Event Id 176
        /// Category LSM
        /// </summary>
        FlashEraseError = 176,

        /// <summary>
        /// Event Id 177
        /// Category LSM
        /// </summary>
        FlashWriteError = 177,

        /// <summary>
        /// Event Id 178
        /// Category LSM
        /// </summary>
        EEPROMWriteMalfunction = 178,

        /// <summary>
        /// Event Id 179
        /// Category LSM
        /// </summary>
        SoftwareUpgradeSuccess = 179,

        /// <summary>
        /// Event Id 180
        /// Category LSM
        /// </summary>
        SoftwareUpgradeFailed = 180,

        /// <summary>
        /// Event Id 181
        /// Category LSM
        /// </summary>
        DoorReleasedByLocker = 181,

        /// <summary>
        /// Event Id 182
        /// Category LSM
        /// </summary>
        DeliveryKeySettingFailed = 182,

        /// <summary>
        /// Event Id 183
        /// Category LSM
        /// </summary>
        ClearTransmissionBuffer = 183,

        /// <summary>
        /// Event Id 184
        /// Category LSM
        /// </summary>
        TagErrorTransmissionBuffer = 184,

        /// <summary>
        /// Event Id 185
        /// Category LSM
        /// </summary>
        DriverLogon = 185,

        /// <summary>
        /// Event Id 186
        /// Category LSM
        /// </summary>
        TFTPTransferRejected = 186,

        /// <summary>
        /// Event Id 190
        /// Category LSM
        /// </summary>
        SignatureFTPTransferSuccessul = 190,

        /// <summary>
        /// Event Id 191
        /// Category LSM
        /// </summary>
        SignatureFTPTranserFailure = 191,

        /// <summary>
        /// Event Id 192
        /// Category LSM
        /// </summary>
        SignatureSavingFailure = 192,

        /// <summary>
        /// Event Id 194
        /// Category LSM
        /// </summary>
        PictureFileRemovalSuccess = 194,

        /// <summary>
        /// Event Id 195
        /// Category LSM
        /// </summary>
        PictureFileRemovalFailure = 195,

        /// <summary>
        /// Event Id 196
        /// Category LSM
        /// </summary>
        PictureFileSavingFailure = 196,

        /// <summary>
        /// Event Id 197
        /// Category LSM
        /// </summary>
        WarmBootWithNoStatusRequestCmd = 197,

        /// <summary>
        /// Event Id 198
        /// Category LSM
        /// </summary>
        GPRSdHasBeenKilled = 198,

        /// <summary>
        /// Event Id 199
        /// Category LSM
        /// </summary>
        WebServicesTimeoutResetCommunicationsHardware = 199,

        /// <summary>
        /// Code: 200
        /// </summary>
        FrameNotResponding = 200,

        /// <summary>
        /// Code: 201
        /// </summary>
        FrameResponding = 201,

        /// <summary>
        /// Code: 202
        /// </summary>
        FrameInvalidCharacter = 202,

        /// <summary>
        /// Code: 203
        /// </summary>
        FrameBoardReset = 203,

        /// <summary>
        /// Code: 204
        /// </summary>
        FrameBreakIn = 204,

        /// <summary>
        /// Code: 206
        /// </summary>
        SecurityAdminErrorCorrectionStart = 206,

        /// <summary>
        /// Code: 207
        /// </summary>
        SecurityAdminErrorCorrectionEnd = 207,

        /// <summary>
        /// Code: 210
        /// </summary>
        DoorDoesNotLock = 210,

        /// <summary>
        /// Code: 211
        /// </summary>
        DoorBoardRestart = 211,

        /// <summary>
        /// Code: 213
        /// </summary>
        DoorDoesNotUnlock = 213,

        /// <summary>
        /// Code: 217
        /// </summary>
        BackToIdleDoorNotClosed = 217,

        /// <summary>
        /// Code: 218
        /// </summary>
        SecurityAgentUnloadProcessStart = 218,

        /// <summary>
        /// Code: 219
        /// </summary>
        SecurityAgentUnloadProcessEnd = 219,

        /// <summary>
        /// Code: 220
        /// </summary>
        AccessSilence = 220,

        /// <summary>
        /// Code: 221
        /// </summary>
        AccessSilenceEnd = 221,

        /// <summary>
        /// Code: 222
        /// </summary>
        AccessBreaking = 222,

        /// <summary>
        /// Code: 223
        /// </summary>
        AccessBreakingEnd = 223,

        /// <summary>
        /// Code: 224
        /// </summary>
        AccessBarcodeProblem = 224,

        /// <summary>
        /// Code: 225
        /// </summary>
        AccessBarcodeProblemEnd = 225,

        /// <summary>
        /// Code: 226
        /// </summary>
        AccessSetupProblem = 226,

        /// <summary>
        /// Code: 227
        /// </summary>
        AccessSetupProblemEnd = 227,

        /// <summary>
        /// Code: 228
        /// </summary>
        AccessOutOfOrder = 228,

        /// <summary>
        /// Code: 229
        /// </summary>
        AccessBackInOrder = 229,

        /// <summary>
        /// Code: 230
        /// </summary>
        AccessRestartPending = 230,

        /// <summary>
        /// Code: 231
        /// </summary>
        AccessRestartPendingEnd = 231,

        /// <summary>
        /// Code: 250
        /// </summary>
        ReceiptNotCut = 250,

        /// <summary>
        /// Code: 251
        /// </summary>
        EndOfReceiptNotCut = 251,

        /// <summary>
        /// Code: 252
        /// </summary>
        PrinterJammed = 252,

        /// <summary>
        /// Code: 253
        /// </summary>
        EndOfPrinterJammed = 253,

        /// <summary>
        /// Code: 254
        /// </summary>
        OutOfPaper = 254,

        /// <summary>
        /// Code: 255
        /// </summary>
        EndOfOutOfPaper = 255,

        /// <summary>
        /// Code: 256
        /// </summary>
        EncodingMalfunction = 256,

        /// <summary>
        /// Code: 257
        /// </summary>
        EndOfEncodingMalfunction = 257,

        /// <summary>
        /// Code: 258
        /// </summary>
        EncoderJammed = 258,

        /// <summary>
        /// Code: 259
        /// </summary>
        EndOfEncoderJammed = 259,

        /// <summary>
        /// Code: 260
        /// </summary>
        PrinterOfOrder = 260,

        /// <summary>
        /// Code: 261
        /// </summary>
        PrinterBackInService = 261,

        /// <summary>
        /// Code: 262
        /// </summary>
        LabelPrinterOutOfOrder = 262,

        /// <summary>
        /// Code: 263
        /// </summary>
        LabelPrinterBackInService = 263,

        /// <summary>
        /// Code: 264
        /// </summary>
        NearEndOfPaper = 264,

        /// <summary>
        /// Code: 265
        /// </summary>
        EndOfNearEndOfPaper = 265,

        /// <summary>
        /// Code: 287
        /// </summary>
        Announced3rdPartyConsumerDeliveryAdditionalDoor = 287,

        /// <summary>
        /// Code: 292
        /// </summary>
        FinishedDeliveringItems = 292,

        /// <summary>
        /// Code: 320
        /// </summary>
        CreditCardNotRemoved = 320,

        /// <summary>
        /// Code: 321
        /// </summary>
        EndOfCreditCardNotRemoved = 321,

        /// <summary>
        /// Code: 322
        /// </summary>
        CreditCardReaderNotResponding = 322,

        /// <summary>
        /// Code: 323
        /// </summary>
        EndOfCreditCardReaderNotResponding = 323,

        /// <summary>
        /// Code: 324
        /// </summary>
        CreditCardReceptionBufferOverflow = 324,

        /// <summary>
        /// Code: 325
        /// </summary>
        EndOfCreditCardReceptionBufferOverflow = 325,

        /// <summary>
        /// Code: 326
        /// </summary>
        NACNotResponding = 326,

        /// <summary>
        /// Code: 327
        /// </summary>
        EndOfNACNotResponding = 327,

        /// <summary>
        /// Code: 328
        /// </summary>
        CreditCardTransactionFileOverflow = 328,

        /// <summary>
        /// Code: 329
        /// </summary>
        EndOfCreditCardTransactionFileOverflow = 329,

        /// <summary>
        /// Code: 330
        /// </summary>
        CreditCardReadingProblem = 330,

        /// <summary>
        /// Code: 331
        /// </summary>
        MoneyCardReaderSyntaxError = 331,

        /// <summary>
        /// Code: 332
        /// </summary>
        MoneyCardReaderSecurityModuleError = 332,

        /// <summary>
        /// Code: 333
        /// </summary>
        MoneyCardReaderDealerError = 333,

        /// <summary>
        /// Code: 334
        /// </summary>
        CBTransactionError = 334,

        /// <summary>
        /// Code: 335
        /// </summary>
        CCMCardTimeOut = 335,

        /// <summary>
        /// Code: 336
        /// </summary>
        EndOfCCMCardTimeOut = 336,

        /// <summary>
        /// Code: 337
        /// </summary>
        ReprintCreditCardTicket = 337,

        /// <summary>
        /// Code: 338
        /// </summary>
        BankNetworkCommunicationFailure = 338,

        /// <summary>
        /// Code: 339
        /// </summary>
        EndOfReprintCreditCardTicket = 339,

        /// <summary>
        /// Code: 340
        /// </summary>
        CBPinpadAddressChanged = 340,

        /// <summary>
        /// Code: 343
        /// </summary>
        AssistedPickupStart = 343,

        /// <summary>
        /// Code: 344
        /// </summary>
        OrderNumberValidEntered = 344,

        /// <summary>
        /// Code: 345
        /// </summary>
        PowerEconomicPresenceMode = 345,

        /// <summary>
        /// Code: 346
        /// </summary>
        PowerEconomicNoPresenceMode = 346,

        /// <summary>
        /// Code: 347
        /// </summary>
        PowerStandbyMode = 347,

        /// <summary>
        /// Code: 348
        /// </summary>
        PowerNormalMode = 348,

        /// <summary>
        /// Code: 349
        /// </summary>
        PowerLevelsConfiguration = 349,
        
        /// <summary>
        /// Code: 350
        /// </summary>
        FourSuccessiveWrongCode = 350,

        /// <summary>
        /// Code: 351
        /// </summary>
        ReceiptNotRemovedUnreadable = 351,

        /// <summary>
        /// Code: 352
        /// </summary>
        ReceiptNotRemovedOverdue = 352,

        /// <summary>
        /// Code: 353
        /// </summary>
        ReceiptNotRemovedOutOfService = 353,

        /// <summary>
        /// Code: 354
        /// </summary>
        ReceiptNotRemovedConfirmation = 354,

        /// <summary>
        /// Code: 355
        /// </summary>
        ReceiptNotRemovedDoorJammed = 355,

        /// <summary>
        /// Code: 356
        /// </summary>
        ReceiptNotRemovedDeposit = 356,

        /// <summary>
        /// Code: 357
        /// </summary>
        ReceiptNotRemovedIllegal = 357,

        /// <summary>
        /// Code: 358
        /// </summary>
        ReceiptNotRemovedDoorInService = 358,

        /// <summary>
        /// Code: 365
        /// </summary>
        RetrievalFailedDoorCondemned = 365,

        /// <summary>
        /// Code: 367
        /// </summary>
        ParcelPickUp = 367,

        /// <summary>
        /// Code: 368
        /// </summary>
        ScannedBarcodeOverflow = 368,

        /// <summary>
        /// Code: 372
        /// </summary>
        VendingSessionNotCompleted = 372,

        /// <summary>
        /// Code: 392
        /// </summary>
        DoorCleaned = 392,

        /// <summary>
        /// Code: 398
        /// </summary>
        DataSourceSignalCuts = 398,

        /// <summary>
        /// Code: 399
        /// </summary>
        DataSourceCommunicationsProblem = 399,

        /// <summary>
        /// Code: 400
        /// </summary>
        DatasourceOutOfService = 400,

        /// <summary>
        /// Code: 401
        /// </summary>
        DatasourceBackInService = 401,

        /// <summary>
        /// Code: 444
        /// </summary>
        NoAnswerToMessage = 444,

        /// <summary>
        /// Code: 467
        /// </summary>
        ReturnConfirmationTimeout = 467,

        /// <summary>
        /// Code: 468
        /// </summary>
        InvalidOrNoLabel = 468,

        /// <summary>
        /// Code: 469
        /// </summary>
        PackageOpenOrDamaged = 469,

        /// <summary>
        /// Code: 470
        /// </summary>
        NoPackageInLocker = 470,

        /// <summary>
        /// Code: 479
        /// </summary>
        CustomerReturnTimeout = 479,

        /// <summary>
        /// Code: 483
        /// </summary>
        DeleteEmployeeSuccessful = 483,

        /// <summary>
        /// Code: 484
        /// </summary>
        DeleteEmployeeFailure = 484,

        /// <summary>
        /// Code: 485
        /// </summary>
        RemovePackageInDatabase = 485,

        /// <summary>
        /// Code: 486
        /// </summary>
        WebServicesWrongReceivedData = 486,

        /// <summary>
        /// These members carry no code comment. Their values sit below the preceding 486 entry, so
        /// keep them unique against the whole list.
        /// </summary>
        ConsumerDirectDelivery = 448,
        OpenLockerForDropOff = 471,
        DiscardedDoor = 476,
        DiscardedParcel = 477,
        DropoffCancelled = 478,
        AnnouncementSuccessful = 480,
        AnnouncementFailure = 481,
        AnnouncementClean = 482,
        DateAndTimeUpdate = 501,
        EmployeeCodeChange = 502,

        /// <summary>
        /// Code: 503
        /// </summary>
        DoorOutOfServiceByOperator = 503,

        /// <summary>
        /// Code: 504
        /// </summary>
        DoorBackInServiceByOperator = 504,

        /// <summary>
        /// Code: 504
        /// </summary>
        DoorBackInService = 504,

        /// <summary>
        /// Code: 505
        /// </summary>
        DoorInspection = 505,

        /// <summary>
        /// Code: 506
        /// </summary>
        EmergencyOpening = 506,

        /// <summary>
        /// Code: 507
        /// </summary>
        EventDisplay = 507,

        /// <summary>
        /// Code: 508
        /// </summary>
        AlarmDeactivation = 508,

        /// <summary>
        /// Code: 510
        /// </summary>
        ModuleOpening = 510,

        /// <summary>
        /// Code: 511
        /// </summary>
        CustomerReceiptDuplication = 511,

        /// <summary>
        /// Code: 512
        /// </summary>
        OverdueDoorsDisplay = 512,

        /// <summary>
        /// Code: 516
        /// </summary>
        DoorWithDeliveryBackInService = 516,

        /// <summary>
        /// Code: 517
        /// </summary>
        DoorEmergencyOpening = 517,

        /// <summary>
        /// Code: 518
        /// </summary>
        FreeDoorsOpening = 518,

        /// <summary>
        /// Code: 531
        /// </summary>
        ScheduledFreeDoorsOpening = 531,

        /// <summary>
        /// Code: 533
        /// </summary>
        DisableDirtyOrDamagedDoor = 533,

        /// <summary>
        /// Code: 534
        /// </summary>
        EnableDirtyOrDamagedDoor = 534,

        /// <summary>
        /// Code: 550
        /// </summary>
        DropOffLockerTooSmall = 550,

        /// <summary>
        /// Code: 551
        /// </summary>
        DropOffLockerTooHigh = 551,

        /// <summary>
        /// Code: 552
        /// </summary>
        DropOffLockerTooLow = 552,

        /// <summary>
        /// Code: 553
        /// </summary>
        DropOffDirtyDamagedLocker = 553,

        /// <summary>
        /// Code: 554
        /// </summary>
        DropOffDoorDoesNotClose = 554,

        /// <summary>
        /// Code: 555
        /// </summary>
        PAKCodeVerifiedUsingLSMWebService = 555,

        /// <summary>
        /// Code: 556
        /// </summary>
        PAKCodeVerifiedUsingMask = 556,

        /// <summary>
        /// Code: 557
        /// </summary>
        PAKCodeRejected = 557,

        /// <summary>
        /// Code: 570
        /// </summary>
        SendingDoorWork = 570,

        /// <summary>
        /// Code: 571
        /// </summary>
        SendingDoorLoadingFailure = 571,

        /// <summary>
        /// Code: 572
        /// </summary>
        SendingDoorLoadingSuccessful = 572,

        /// <summary>
        /// Code: 573
        /// </summary>
        SendingDoorUnloadingFailure = 573,

        /// <summary>
        /// Code: 574
        /// </summary>
        SendingDoorUnloadingSuccessful = 574,

        /// <summary>
        /// Code: 575
        /// </summary>
        SendingDoorCalibration = 575,

        /// <summary>
        /// Code: 576
        /// </summary>
        SendingDoorCalibrationSuccessful = 576,

        /// <summary>
        /// Code: 577
        /// </summary>
        SendingDoorCalibrationFailure = 577,

        /// <summary>
        /// Code: 578
        /// </summary>
        SendingBagFull = 578,

        /// <summary>
        /// Code: 579
        /// </summary>
        SendingBagNotFull = 579,

        /// <summary>
        /// Code: 598
        /// </summary>
        LockerOutOfServiceRestart = 598,

        /// <summary>
        /// Code: 599
        /// </summary>
        LockerBackInServiceRestart = 599,

        /// <summary>
        /// Code: 604
        /// </summary>
        ManagerCodeChange = 604,

        /// <summary>
        /// Code: 605
        /// </summary>
        LockerBackInService = 605,

        /// <summary>
        /// Code: 606
        /// </summary>
        LockerPartiallyOutOfService = 606,

        /// <summary>
        /// Code: 607
        /// </summary>
        LockerOutOfService = 607,

        /// <summary>
        /// Code: 608
        /// </summary>
        CreditCardKeyUpdate = 608,

        /// <summary>
        /// Code: 611
        /// </summary>
        CompanySettingsAdd = 611,

        /// <summary>
        /// Code: 612
        /// </summary>
        CompanySettingsRemove = 612,

        /// <summary>
        /// Code: 613
        /// </summary>
        UserSettingsAdd = 613,

        /// <summary>
        /// Code: 614
        /// </summary>
        UserSettingsRemove = 614,

        /// <summary>
        /// Code: 618
        /// </summary>
        ReloadCompanySuccessful = 618,

        /// <summary>
        /// Code: 619
        /// </summary>
        ReloadUserSuccessful = 619,

        /// <summary>
        /// Code: 620
        /// </summary>
        ReloadDoorReservationSuccessful = 620,

        /// <summary>
        /// Code: 621
        /// </summary>
        UserFlagsOverriden = 621,

        /// <summary>
        /// Code: 622
        /// </summary>
        ReservationMoved = 622,

        /// <summary>
        /// Code: 628
        /// </summary>
        FSLNoParcelCollected = 628,

        /// <summary>
        /// Code: 629
        /// </summary>
        FSLParcelCollected = 629,

        /// <summary>
        /// Code: 634
        /// </summary>
        BorrowedGeneralLoanItems = 634,

        /// <summary>
        /// Code: 635
        /// </summary>
        RestockedLoanItems = 635,

        /// <summary>
        /// Code: 636
        /// </summary>
        DeliveredPersonallyAddressedLoanItems = 636,

        /// <summary>
        /// Code: 637
        /// </summary>
        BorrowedPersonallyAddressedLoanItems = 637,

        /// <summary>
        /// Code: 638
        /// </summary>
        ReturnedLoanedItems = 638,

        /// <summary>
        /// Code: 639
        /// </summary>
        CollectedReturnedLoanItems = 639,

        /// <summary>
        /// Code: 640
        /// </summary>
        StockCount = 640,

        /// <summary>
        /// Code: 641
        /// </summary>
        FinishedBorrowingGeneralLoanItems = 641,

        /// <summary>
        /// Code: 642
        /// </summary>
        FinishedDeliveringPersonallyAddressedLoanItems = 642,

        /// <summary>
        /// Code: 643
        /// </summary>
        FinishedBorrowingPersonallyAddressedLoanItems = 643,

        /// <summary>
        /// Code: 644
        /// </summary>
        FinishedReturningLoanedItems = 644,

        /// <summary>
        /// Code: 646
        /// </summary>
        CorporateMailItemDelivered = 646,

        /// <summary>
        /// Code: 647
        /// </summary>
        StockDoorFinished = 647,

        /// <summary>
        /// Code: 652
        /// </summary>
        ExpiryTimeChangedAtLocker = 652,

        /// <summary>
        /// Code: 656
        /// </summary>
        CollectedExpiredPersonallyAddressedLoanItems = 656,

        /// <summary>
        /// Code: 657
        /// </summary>
        FinishedCollectingExpiredPersonallyAddressedLoanItems = 657,

        /// <summary>
        /// Code: 703
        /// </summary>
        CBCollection = 703,

        /// <summary>
        /// Code: 710
        /// </summary>
        CCVdeliveryok = 710,

        /// <summary>
        /// Code: 711
        /// </summary>
        CCVdeliverynok = 711,

        /// <summary>
        /// Code: 712
        /// </summary>
        CCVCBticketprinted = 712,

        /// <summary>
        /// Code: 713
        /// </summary>
        CCVCBticketnotprinted = 713,

        /// <summary>
        /// Code: 714
        /// </summary>
        CCVtransactionvalidated = 714,

        /// <summary>
        /// Code: 715
        /// </summary>
        CCVtransactioncancelleduser = 715,

        /// <summary>
        /// Code: 716
        /// </summary>
        CCVtransactioncancelledpinpad = 716,

        /// <summary>
        /// Code: 717
        /// </summary>
        YESpayEasyVTerminalBusy = 717,

        /// <summary>
        /// Code: 720
        /// </summary>
        ResendCollectionCodeNotification = 720,

        /// <summary>
        /// Code: 721
        /// </summary>
        ConsumerDropOff = 721,

        /// <summary>
        /// Code: 722
        /// </summary>
        OptionalExpiryCollection = 722,

        /// <summary>
        /// Code: 797
        /// </summary>
        DeliveryExpiryChangedAtLocker = 797,

        /// <summary>
        /// Code: 798
        /// </summary>
        AnnouncementCancellationFailure = 798,

        /// <summary>
        /// Code: 799
        /// </summary>
        AnnouncementCancellationSuccessful = 799,

        /// <summary>
        /// Code: 813
        /// </summary>
        DoorsConfigurationCompleted = 813,

        /// <summary>
        /// Code: 815
        /// </summary>
        DoorBoardChanged = 815,

        /// <summary>
        /// Code: 816
        /// </summary>
        ShutdownRequest = 816,

        /// <summary>
        /// Code: 817
        /// </summary>
        HotResetRequest = 817,

        /// <summary>
        /// Code: 818
        /// </summary>
        ColdBootRequest = 818,

        /// <summary>
        /// Code: 823
        /// </summary>
        RemoteDoorConfiguration = 823,

        /// <summary>
        /// Code: 824
        /// </summary>
        LogNotFound = 824,

        /// <summary>
        /// Code: 825
        /// </summary>
        LogOpen = 825,

        /// <summary>
        /// Code: 826
        /// </summary>
        LogClose = 826,

        /// <summary>
        /// Code: 827
        /// </summary>
        SystemDatabaseCreation = 827,

        /// <summary>
        /// Code: 828
        /// </summary>
        SoftConfigCommunicationProtocoleChange = 828,

        /// <summary>
        /// Code: 829
        /// </summary>
        SoftConfigLsmUrlChange = 829,

        /// <summary>
        /// Code: 830
        /// </summary>
        HardwareConfigBarcodeReaderChange = 830,

        /// <summary>
        /// Code: 831
        /// </summary>
        HardwareConfigBluetoothBarcodeReaderChange = 831,

        /// <summary>
        /// Code: 832
        /// </summary>
        HardwareConfigPrinterStatusChange = 832,

        /// <summary>
        /// Code: 833
        /// </summary>
        HardwareConfigPrinterChange = 833,

        /// <summary>
        /// Code: 834
        /// </summary>
        HardwareConfigMoneySystemStatusChange = 834,

        /// <summary>
        /// Code: 835
        /// </summary>
        HardwareConfigBanknotesSystemStatusChange = 835,

        /// <summary>
        /// Code: 836
        /// </summary>
        HardwareConfigCreditCardSystemChange = 836,

        /// <summary>
        /// Code: 837
        /// </summary>
        HardwareConfigMagneticCardStatusChange = 837,

        /// <summary>
        /// Code: 838
        /// </summary>
        HardwareConfigMagneticCardPortChange = 838,

        /// <summary>
        /// Code: 839
        /// </summary>
        HardwareConfigMagneticCTAStatusChange = 839,

        /// <summary>
        /// Code: 840
        /// </summary>
        HardwareConfigSoundStatusChange = 840,

        /// <summary>
        /// Code: 841
        /// </summary>
        HardwareConfigWebcamStatusChange = 841,

        /// <summary>
        /// Code: 842
        /// </summary>
        HardwareConfigLightingStatusChange = 842,

        /// <summary>
        /// Code: 843
        /// </summary>
        HardwareConfigDistanceSensorStatusChange = 843,

        /// <summary>
        /// Code: 844
        /// </summary>
        HardwareConfigMotorStatusChange = 844,

        /// <summary>
        /// Code: 845
        /// </summary>
        HardwareConfigBluetoothTrapDoorStatusChange = 845,

        /// <summary>
        /// Code: 851
        /// </summary>
        LogibagExportLsm = 851,

        /// <summary>
        /// Code: 853
        /// </summary>
        LogibagExportFailed = 853,

        /// <summary>
        /// Code: 854
        /// </summary>
        PartialDelivery = 854,

        /// <summary>
        /// Code: 855
        /// </summary>
        CancelOrderRequestOnLocker = 855,

        /// <summary>
        /// Code: 856
        /// </summary>
        RemoteCancelOrderRequest = 856,

        /// <summary>
        /// Code: 857
        /// </summary>
        CancelDeliverySuccess = 857,

        /// <summary>
        /// Code: 858
        /// </summary>
        CancelOrderFailure = 858,

        /// <summary>
        /// Code: 859
        /// </summary>
        TwinDeliveryTrackingAlreadyAnnounced = 859,

        /// <summary>
        /// Code: 860
        /// </summary>
        TwinDeliveryTrackingAlreadyDelivered = 860,

        /// <summary>
        /// Code: 861
        /// </summary>
        PotentialDataCorruptionDetected = 861,

        /// <summary>
        /// Code: 862
        /// </summary>
        ItemReceivedButNotDelivered = 862,

        /// <summary>
        /// Code: 876
        /// </summary>
        InvalidBarcode = 876,

        /// <summary>
        /// Code: 877
        /// </summary>
        ReturnCollectionCancelled = 877,

        /// <summary>
        /// Code: 878
        /// </summary>
        ReturnCollectionContinued = 878,

        /// <summary>
        /// Code: 879
        /// </summary>
        ReturnCollectionPaused = 879,

        /// <summary>
        /// Code: 880
        /// </summary>
        ReturnCollectionDeclined = 880,

        /// <summary>
        /// Code: 881
        /// </summary>
        ReturnCollectionAccepted = 881,

        /// <summary>
        /// Code: 882
        /// </summary>
        DoorShutInError = 882,

        /// <summary>
        /// Code: 883
        /// </summary>
        RockflowerDelivery = 883,
        
        /// <summary>
        /// Code: 884
        /// </summary>
        VendingLoadingConfirmItem = 884,

        /// <summary>
        /// Code: 885
        /// </summary>
        VendingLoadingRejectItem = 885,

        /// <summary>
        /// Code: 887
        /// </summary>
        ItemsRejected = 887,

        /// <summary>
        /// Code: 888
        /// </summary>
        TemperatureFailureCollection = 888,

        /// <summary>
        /// Code: 889
        /// </summary>
        Announced3rdPartyConsumerDeliveryWithTemperatureZone = 889,

        /// <summary>
        /// Code: 890
        /// </summary>
        TemperatureBatchToEvdaFen = 890,

        /// <summary>
        /// Code: 891
        /// </summary>
        TemperatureTooHighEnd = 891,

        /// <summary>
        /// Code: 892
        /// </summary>
        TemperatureSensorOutOfServiceEnd = 892,

        /// <summary>
        /// Code: 894
        /// </summary>
        ThresholdConfigurationSuccess = 894,

        /// <summary>
        /// Code: 895
        /// </summary>
        ThresholdConfigurationInvalidDuration = 895,

        /// <summary>
        /// Code: 896
        /// </summary>
        ThresholdConfigurationInvalidTemperature = 896,

        /// <summary>
        /// Code: 897
        /// </summary>
        ThresholdConfigurationInvalidType = 897,

        /// <summary>
        /// Code: 898
        /// </summary>
        TemperatureTooHighStart = 898,

        /// <summary>
        /// Code: 899
        /// </summary>
        TemperatureSensorOutOfServiceStart = 899,

        /// <summary>
        /// Code: 900
        /// </summary>
        ExpiryCollection = 900,

        /// <summary>
        /// Code: 901
        /// </summary>
        CustomerClosedLocker = 901,

        /// <summary>
        /// Code: 902
        /// </summary>
        CollectedReturnedItemsInDoor = 902,

        /// <summary>
        /// Code: 903
        /// </summary>
        ExtendedExpirationDateByOperator = 903,

        /// <summary>
        /// Code: 904
        /// </summary>
        CanceledDelivery = 904,

        /// <summary>
        /// Code: 905
        /// </summary>
        UnableToDeliver = 905,

        /// <summary>
        /// Code: 906
        /// </summary>
        CollectedReturnedItem = 906,

        /// <summary>
        /// Code: 909
        /// </summary>
        ScannedBarcodeForDropOff = 909,

        /// <summary>
        /// Code: 910
        /// </summary>
        ScannedBarcodeForDropOff2 = 910,

        /// <summary>
        /// Code: 911
        /// </summary>
        AccessControlAuthentification = 911,

        /// <summary>
        /// Code: 912
        /// </summary>
        Announced3rdPartyEngineerCollection = 912,

        /// <summary>
        /// Code: 913
        /// </summary>
        ItemScannedOut = 913,

        /// <summary>
        /// Code: 914
        /// </summary>
        ItemNotScannedOut = 914,

        /// <summary>
        /// Code: 922
        /// </summary>
        BluetoothDoorShutTimeout = 922,

        /// <summary>
        /// Code: 925
        /// </summary>
        BMDoorOpening = 925,

        /// <summary>
        /// Code: 926
        /// </summary>
        AccessControlRejection = 926,

        /// <summary>
        /// Code: 927
        /// </summary>
        ExpiryCollectionRefused = 927,

        /// <summary>
        /// Code: 928
        /// </summary>
        EmptyDoorsInspectionRefused = 928,

        /// <summary>
        /// Code: 929
        /// </summary>
        RejectedReturnBarcode = 929,

        /// <summary>
        /// Code: 930
        /// </summary>
        RejectedDeliveryBarcode = 930,

        /// <summary>
        /// Code: 931
        /// </summary>
        ParcelRemovedDuringEmergency = 931,

        /// <summary>
        /// Code: 948
        /// </summary>
        DeliveryNoParcelsAnnounced = 948,

        /// <summary>
        /// Code: 950
        /// </summary>
        FailedAttempToDeliverPackage = 950,

        /// <summary>
        /// Code: 952
        /// </summary>
        NotScanedAtMachine = 952,

        /// <summary>
        /// Code: 954
        /// </summary>
        CollectionProposal = 954,

        /// <summary>
        /// Code: 959
        /// </summary>
        ParcelDropOff = 959,

        /// <summary>
        /// Code: 960
        /// </summary>
        CollectionTrackingNotCorrespondingScanned = 960,

        /// <summary>
        /// Code: 962
        /// </summary>
        DeliverySuccessfulNo = 962,

        /// <summary>
        /// Code: 963
        /// </summary>
        CloseDoorsAbort = 963,

        /// <summary>
        /// Code: 964
        /// </summary>
        UnidentifiedUserDelivery = 964,

        /// <summary>
        /// Code: 967
        /// </summary>
        LockerFullNoAvailableDoor = 967,

        /// <summary>
        /// Code: 968
        /// </summary>
        CustomerReturnDeposit = 968,

        /// <summary>
        /// Code: 969
        /// </summary>
        CBPaymentInformation = 969,

        /// <summary>
        /// Code: 970
        /// </summary>
        Announced3rdPartyCustomerDelivery = 970,

        /// <summary>
        /// Code: 973
        /// </summary>
        NoParcelToRetrieve = 973,

        /// <summary>
        /// Code: 975
        /// </summary>
        WebServiceErrorEncountered = 975,

        /// <summary>
        /// Code: 976
        /// </summary>
        Announced3rdPartyConsumerDelivery = 976,

        /// <summary>
        /// Code: 977
        /// </summary>
        Announced3rdPartyEngineerDelivery = 977,

        /// <summary>
        /// Code: 978
        /// </summary>
        Announced3rdPartyJobBasedDelivery = 978,

        /// <summary>
        /// Code: 979
        /// </summary>
        ThirdPartyAnnouncedDeliveryCustomer = 979,

        /// <summary>
        /// Code: 980
        /// </summary>
        PromotionOfferAnnouncementSuccess = 980,

        /// <summary>
        /// Code: 981
        /// </summary>
        PromotionOfferAnnouncementFailedDueToImageDownloadError = 981,

        /// <summary>
        /// Code: 982
        /// </summary>
        PromotionOfferAccepted = 982,

        /// <summary>
        /// Code: 983
        /// </summary>
        PromotionOfferRejected = 983,

        /// <summary>
        /// Code: 984
        /// </summary>
        PromotionOfferNotAnswered = 984,

        /// <summary>
        /// Code: 985
        /// </summary>
        DeliveryOfferAnnouncementSuccess = 985,

        /// <summary>
        /// Code: 986
        /// </summary>
        DeliveryOfferAnnouncementFailedDueToUnknownPackageBarcode = 986,

        /// <summary>
        /// Code: 987
        /// </summary>
        DeliveryOfferAnnouncementFailedDueToUnknownCollectionCode = 987,

        /// <summary>
        /// Code: 988
        /// </summary>
        DeliveryOfferAnnouncementFailedDueToUnknownOfferId = 988,

        /// <summary>
        /// Code: 989
        /// </summary>
        PromotionOfferAnnouncementFailedDueToUndefinedFTPServer = 989,

        /// <summary>
        /// Code: 990
        /// </summary>
        PromotionOfferAnnouncementFailedDueToInvalidStartTime = 990,

        /// <summary>
        /// Code: 991
        /// </summary>
        PromotionOfferAnnouncementFailedDueToInvalidEndTime = 991,

        /// <summary>
        /// Code: 992
        /// </summary>
        PromotionOfferAnnouncementFailedDueToInvalidImagePath = 992,

        /// <summary>
        /// Code: 993
        /// </summary>
        DeleteOfferSuccess = 993,

        /// <summary>
        /// Code: 994
        /// </summary>
        DeleteOfferFailure = 994,

        /// <summary>
        /// Code: 995
        /// </summary>
        ReloadOfferSuccess = 995,

        /// <summary>
        /// Code: 996
        /// </summary>
        ReloadOfferFailure = 996,

        /// <summary>
        /// Code: 997
        /// </summary>
        ReloadDeliveryOfferSuccess = 997,

        /// <summary>
        /// Code: 998
        /// </summary>
        ReloadDeliveryOfferFailure = 998,

        /// <summary>
        /// Code: 999
        /// </summary>
        ConsumerReturnDropoff = 999,
    }
}
