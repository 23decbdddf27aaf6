/*
 * Declares the integer-backed enumerations for the EvdaFen code: country identifiers, data export
 * and import job kinds, settings and outcomes, weekday and holiday bit masks, and delivery
 * barcode, destination, event-channel, customer-reference and event-source kinds. The types hold
 * no state and run no code; each only binds names to fixed numbers, so a member's number is what
 * any stored or compared integer of that type means. Only DeliveryBarcodeType and
 * DeliveryEventTransferChannel name a value below 1, and DayOfWeekMask is the only type meant to
 * be combined bitwise. In DataImportType and DeliveryItemEventSource, one member reuses another
 * member's value.
 */
namespace EvdaFen.Enums
{
    /// <summary>
    /// The Obsolete attribute makes the compiler warn at each use of this type but still lets such
    /// code compile.
    /// </summary>
    [System.Obsolete("Use EvdaFen.Enums.Country instead")]
    public enum CountryID
    {
        /// <summary>
        /// Members are numbered 1 to 237 with no gaps, so a cast of 0 or of any number above 237
        /// gives an unnamed value that Enum.IsDefined rejects.
        /// </summary>
        Afghanistan = 1,
        Albania = 2,
        Algeria = 3,
        AmericanSamoa = 4,
        Andorra = 5,
        Angola = 6,
        Anguilla = 7,
        Antarctica = 8,
        AntiguaAndBarbuda = 9,
        Argentina = 10,
        Armenia = 11,
        Aruba = 12,
        Australia = 13,
        Austria = 14,
        Azerbaijan = 15,
        Bahamas = 16,
        Bahrain = 17,
        Bangladesh = 18,
        Barbados = 19,
        Belarus = 20,
        Belgium = 21,
        Belize = 22,
        Benin = 23,
        Bermuda = 24,
        Bhutan = 25,
        Bolivia = 26,
        BosniaAndHerzegowina = 27,
        Botswana = 28,
        BouvetIsland = 29,
        Brazil = 30,
        Brunei = 31,
        Bulgaria = 32,
        BurkinaFaso = 33,
        Burundi = 34,
        Cambodia = 35,
        Cameroon = 36,
        Canada = 37,
        CapeVerde = 38,
        CaymanIslands = 39,
        CentralAfricanRepublic = 40,
        Chad = 41,
        Chile = 42,
        China = 43,
        ChristmasIsland = 44,
        Cocos_Keeling_Islands = 45,
        Colombia = 46,
        Comoros = 47,
        Congo = 48,
        CookIslands = 49,
        CostaRica = 50,
        CoteDIvoire = 51,
        Croatia = 52,
        Cuba = 53,
        Cyprus = 54,
        CzechRepublic = 55,
        Denmark = 56,
        Djibouti = 57,
        Dominica = 58,
        DominicanRepublic = 59,
        EastTimor = 60,
        Ecuador = 61,
        Egypt = 62,
        ElSalvador = 63,
        EquatorialGuinea = 64,
        Eritrea = 65,
        Estonia = 66,
        Ethiopia = 67,
        FalklandIslands = 68,
        FaroeIslands = 69,
        Fiji = 70,
        Finland = 71,
        France = 72,
        France_Metropolitan = 73,
        FrenchGuiana = 74,
        FrenchPolynesia = 75,
        Gabon = 76,
        Gambia = 77,
        Georgia = 78,
        Germany = 79,
        Ghana = 80,
        Gibraltar = 81,
        Greece = 82,
        Greenland = 83,
        Grenada = 84,
        Guadeloupe = 85,
        Guam = 86,
        Guatemala = 87,
        Guinea = 88,
        GuineaBissau = 89,
        Guyana = 90,
        Haiti = 91,
        HeardAndMcdonaldIslands = 92,
        Honduras = 93,
        HongKong = 94,
        Hungary = 95,
        Iceland = 96,
        India = 97,
        Indonesia = 98,
        Iran = 99,
        Iraq = 100,
        Ireland = 101,
        Israel = 102,
        Italy = 103,
        Jamaica = 104,
        Japan = 105,
        Jordan = 106,
        Kazakhstan = 107,
        Kenya = 108,
        Kiribati = 109,
        /// <summary>
        /// Korea (110), Korea_RepublicOf (111) and SouthKorea (190) are three separate values, so a
        /// test against one of them never matches the others; Lao (114) and Laos (115) are likewise
        /// separate.
        /// </summary>
        Korea = 110,
        Korea_RepublicOf = 111,
        Kuwait = 112,
        Kyrgyzstan = 113,
        Lao = 114,
        Laos = 115,
        Latvia = 116,
        Lebanon = 117,
        Lesotho = 118,
        Liberia = 119,
        LibyanArabJamahiriya = 120,
        Liechtenstein = 121,
        Lithuania = 122,
        Luxembourg = 123,
        Macau = 124,
        Macedonia = 125,
        Madagascar = 126,
        Malawi = 127,
        Malaysia = 128,
        Maldives = 129,
        Mali = 130,
        Malta = 131,
        MarshallIslands = 132,
        Martinique = 133,
        Mauritania = 134,
        Mauritius = 135,
        Mayotte = 136,
        Mexico = 137,
        Micronesia = 138,
        Moldova = 139,
        Monaco = 140,
        Mongolia = 141,
        Montserrat = 142,
        Morocco = 143,
        Mozambique = 144,
        Myanmar = 145,
        Namibia = 146,
        Nauru = 147,
        Nepal = 148,
        Netherlands = 149,
        NetherlandsAntilles = 150,
        NewCaledonia = 151,
        NewZealand = 152,
        Nicaragua = 153,
        Niger = 154,
        Nigeria = 155,
        Niue = 156,
        NorfolkIsland = 157,
        NorthernMarianaIslands = 158,
        Norway = 159,
        Oman = 160,
        Pakistan = 161,
        Palau = 162,
        Panama = 163,
        PapuaNewGuinea = 164,
        Paraguay = 165,
        Peru = 166,
        Philippines = 167,
        Pitcairn = 168,
        Poland = 169,
        Portugal = 170,
        PuertoRico = 171,
        Qatar = 172,
        Reunion = 173,
        Romania = 174,
        RussianFederation = 175,
        Rwanda = 176,
        Samoa = 177,
        SanMarino = 178,
        SaoTomeAndPrincipe = 179,
        SaudiArabia = 180,
        Senegal = 181,
        Seychelles = 182,
        SierraLeone = 183,
        Singapore = 184,
        Slovakia = 185,
        Slovenia = 186,
        SolomonIslands = 187,
        Somalia = 188,
        SouthAfrica = 189,
        SouthKorea = 190,
        Spain = 191,
        SriLanka = 192,
        StHelena = 193,
        StKittsAndNevis = 194,
        StLucia = 195,
        StPierreAndMiquelon = 196,
        StVincentAndGrenadines = 197,
        Sudan = 198,
        Suriname = 199,
        Swaziland = 200,
        Sweden = 201,
        Switzerland = 202,
        SyrianArabRepublic = 203,
        Taiwan = 204,
        Tajikistan = 205,
        Tanzania = 206,
        Thailand = 207,
        Togo = 208,
        Tokelau = 209,
        Tonga = 210,
        TrinidadAndTobago = 211,
        Tunisia = 212,
        Turkey = 213,
        Turkmenistan = 214,
        TurksAndCaicosIslands = 215,
        Tuvalu = 216,
        Uganda = 217,
        Ukraine = 218,
        UnitedArabEmirates = 219,
        GreatBritain = 220,
        UnitedStates = 221,
        Uruguay = 222,
        Uzbekistan = 223,
        Vanuatu = 224,
        VaticanCity = 225,
        Venezuela = 226,
        Vietnam = 227,
        VirginIslands_British = 228,
        VirginIslands_US = 229,
        WallisAndFutunaIslands = 230,
        Yemen = 231,
        Yugoslavia = 232,
        Zaire = 233,
        Zambia = 234,
        Zimbabwe = 235,
        /// <summary>
        /// These two follow Zimbabwe rather than sitting in alphabetical order, and they take the
        /// next numbers, so none of the earlier numbers shifts.
        /// </summary>
        Jersey = 236,
        NorthernIreland = 237
    }
    /// <summary>
    /// No member is 0, so default(CustomerHostMessageType) is neither message type.
    /// </summary>
    public enum CustomerHostMessageType
    {
        DeliveryProblem = 1,
        SiteProblem = 2
    }
    /// <summary>
    /// DataImportFrequencyType uses the same numbers, but it is a separate type, so moving a value
    /// between the two needs an explicit cast.
    /// </summary>
    public enum DataExportFrequencyType
    {
        SpecifiedTime = 1,
        Interval = 2
    }
    /// <summary>
    /// Each name is prefixed with the area it configures, followed by an underscore and the
    /// setting; numbers run 1 to 18 without gaps.
    /// </summary>
    public enum DataExportPropertyType
    {
        CustomerIntegration_GenerateRoutingFile = 1,
        CustomerIntegration_GenerateOutcodeFile = 2,
        CustomerIntegration_GenerateSiteRoutingFile = 3,
        CustomerIntegration_GenerateSiteRoutingFileVer2 = 4,
        CustomerIntegration_GenerateReturnSiteRoutingFile = 5,
        SendFileViaEmail_FileFilter = 6,
        SendFileViaEmail_ZipFile = 7,
        CustomerIntegration_GenerateBusinessDirectRoutingFile = 8,
        CustomerIntegration_GenerateBusinessDirectWithAddressRoutingFile = 9,
        DeliveryItemEventExport_ExportInBusinessDirectFormat = 10,
        DeliveryItemEventExport_DeliveryItemEventTypeIdToExport = 11,
        Customerintegration_IncludeSbLockers = 12,
        CustomerIntegration_GenerateTokenFile = 13,
        CustomerIntegration_RemoveSpacesFromOutputFileNames = 14,
        CustomerIntegration_GenerateRecipientRoutingWithLocationBasedToteRoutingFile = 15,
        CustomerIntegration_InstanceTag = 16,
        CustomerIntegration_RecipientRoutingFile_EngineerIdentifierType = 17,
        CustomerIntegration_RecipientRoutingFile_IncludeEngineersWithoutIdentifiers = 18
    }
    /// <summary>
    /// An unset status is 0, which is not Processing; only 1 to 3 are named.
    /// </summary>
    public enum DataExportStatus
    {
        Processing = 1,
        CompletedSucessfully = 2,
        RequiresIntervention = 3
    }
    /// <summary>
    /// None is 1 rather than 0, so default(DataExportTransferType) is an unnamed 0 and does not
    /// equal None.
    /// </summary>
    public enum DataExportTransferType
    {
        None = 1,
        Email = 2,
        FTP = 3,
        FileCopy = 4
    }

    /// <summary>
    /// Numbers run 1 to 37 without gaps; the V1 and V2 members are distinct values, so code
    /// handling one does not pick up the other.
    /// </summary>
    public enum DataExportType
    {
        MastercareEvents = 1,
        ConcordeLogisticsProofOfDelivery = 2,
        ConcordeLogisticsReturnCollected = 3,
        ConcordeLogisticsEngineerRouting = 4,
        LaPosteCustomer = 5,
        MastercareCollections = 6,
        UtlOrderDespatchesReport = 7,
        ComtecOrderExport = 8,
        CableAndWirelessWorkflowOrderExport = 9,
        KonicaDispatchReport = 10,
        WeeklyReturnReport = 11,
        PurchaseOrderReplenGlobal = 12,
        eCourierJobExport = 13,
        CustomerIntegrationExport = 14,
        RicoEventExport = 15,
        GenericOrderImportResponse = 16,
        GenericDeliveryItemEventExport = 17,
        GenericSupplierOrderImportResponse = 18,
        GenericEventIntegrationExport = 19,
        PhoenixIT_PatchBoxExtract = 20,
        DHL_UK_EventExport = 21,
        RutgersDeliveryEventExport = 22,
        PurchaseOrderReplenByOrder = 23,
        PurchaseOrderReplenByWarehouse = 24,
        ToteExport = 25,
        SendFilesViaEmail = 26,
        DeliveryEventFileExport = 27,
        CustomerDeliveryEventExport = 28,
        ConsumerDeliveryEventExport = 29,
        FlyingCargoExport = 30,
        WalmartCollectionCodeExport = 31,
        CustomerIntegrationExportProjectSid = 32,
        GenericOrderImportResponseV2 = 33,
        GeodisEventExport = 34,
        GenericGoldfishPlusExport = 35,
        WarehouseTransactionBatchInterfaceV1 = 36,
        WarehouseTransactionBatchInterfaceV2 = 37
    }

    /// <summary>
    /// Numbered 1 to 10; as in the other types here that start at 1, an unset value of 0 matches no
    /// file.
    /// </summary>
    public enum DataImportFileID
    {
        HaysShippingDetails = 1,
        HaysMovementDetails = 2,
        HaysReturnLabels = 3,
        ScannerIdentDetails = 4,
        ScannerPickupDetails = 5,
        UPSPreAlertDetails = 6,
        StandardPreAlertDetails = 7,
        StandardReservationDetails = 8,
        LynxOrderDetails = 9,
        LynxStatusDetails = 10
    }

    /// <summary>
    /// Same numbers as DataExportFrequencyType; see that type for converting between them.
    /// </summary>
    public enum DataImportFrequencyType
    {
        SpecifiedTime = 1,
        Interval = 2
    }
    
    /// <summary>
    /// Names follow the same area-underscore-setting pattern as DataExportPropertyType.
    /// </summary>
    public enum DataImportPropertyType
    {
        EmailBridge_ApprovedSenders = 1,
        CarrierEmployee_CarrierId = 2,
        CarrierEmployee_GeneratePassword = 3
    }

    /// <summary>
    /// Values 1 to 3 match DataExportStatus by number, and 4 is added only here.
    /// </summary>
    public enum DataImportStatus
    {
        Processing = 1,
        CompletedSucessfully = 2,
        RequiresIntervention = 3,
        FialedToArchiveFolder = 4
    }

    /// <summary>
    /// Declaration order does not have to match value order; Enum.GetValues returns members sorted
    /// by value, not in the order they are written.
    /// </summary>
    public enum DataImportType
    {
        HaysTracking = 1,
        HaysLabel = 2,
        ScannerTracking = 3,
        UPSPreAlert = 4,
        StandardPreAlert = 5,
        StandardReservation = 6,
        LynxPOImport = 7,
        /// <summary>
        /// Declared before ComtecOrderUpdate although its value is higher; 8 and 9 are both named,
        /// so the sequence has no gap.
        /// </summary>
        ChhStockOff = 9,
        ComtecOrderUpdate = 8,
        VirginMediaInboundExceptionProcess = 10,
        VirginMediaReturnsOutOfAreasProcess = 11,
        /// <summary>
        /// ComputercentreSupplierOrderImport below also has the value 12, so the two names compare
        /// equal, a switch cannot list both, and ToString or Enum.GetName for 12 may return either
        /// name.
        /// </summary>
        SupplierOrderImport = 12,
        VirginMediaReturnsImport7900CapturedReturnsData = 13,
        RmaReturnScannerImportFileProcess = 14,
        TechGuysEngineerOrderImport = 15,
        /// <summary>
        ///Use SupplierOrderImport instead
        /// </summary>
        ComputercentreSupplierOrderImport = 12,
        eCourierJobImport = 16,
        ImportCustomerIntegrationData = 17,
        GenericOrderImport = 18,
        FujitsuRicoDeliveryItemEventImport = 19,
        GenericDeliveryItemEventImport = 20,
        GenericSupplierOrderImport = 21,
        FujitsuFranceFcpImport = 22,
        KonicaMinoltaEDIOrderImport = 23,
        GenericProductImport = 24,
        GenericMinMaxImport = 25,
        GenericAlternativeSuccessorImport = 26,
        FieldCompanyProductItemCertificationDataImport = 27,
        LordevioSAPImport = 28,
        GoldfishPlus = 29,
        DeliveryItemCustomerRefUpdate = 30,
        FJFRGoldfishPlus = 31,
        BBTSVanventory = 32,
        GenericToteImport = 33,
        ConsumerPreDispatch = 34,
        DHLGoldfishPlus = 35,
        Tms3rdPartyCarrierEventImport = 36,
        GenericProductAlternativesImport = 37,
        MobileEventDataImport = 38,
        ConsumerDeliveryPreadvice = 39,
        CustomerDeliveryPreadvice = 40,
        EngineerDeliveryPreadvice = 41,
        JobBasedDeliveryPreadvice = 42,
        /// <summary>
        /// Holds 43 as a named value, so the numbers keep running without gaps up to 54.
        /// </summary>
        Spare = 43,
        ConsumerReturnPreadvice = 44,
        EConsignmentNoteImport = 45,
        FileTranslator = 46,
        EmailToFtpImportBridge = 47,
        GenericOrderImportV2 = 48,
        TechServicesLabels = 49,
        ThirdPartyVirtualStockImport = 50,
        CarrierEmployeeBulkImport = 51,
        StockonnectLockImport = 52,
        StockonnectHPEImport = 53,
        StockonnectStandardImport = 54,
    }
    
    /// <summary>
    /// Members are single bits that are combined with bitwise OR; for example Monday | Friday is
    /// 0x01 | 0x10 = 0x11 (17), and Monday through Friday together is 0x1F (31).
    /// </summary>
    [System.Flags]
    public enum DayOfWeekMask
    {
        Monday = 0x01,
        Tuesday = 0x02,
        Wednesday = 0x04,
        Thursday = 0x08,
        Friday = 0x10,
        Saturday = 0x20,
        Sunday = 0x40,
        /// <summary>
        /// The two holiday bits sit above the seven day bits, so all nine set give 0x1FF (511); a
        /// mask of 0 has no named member, and ToString prints it as "0".
        /// </summary>
        CommonLawHoliday = 0x80,
        PublicHoliday = 0x100
    }
    
    /// <summary>
    /// The attribute only produces compiler warnings; the type still compiles and still converts to
    /// and from its integers.
    /// </summary>
    [System.Obsolete("Use PackageBarcodeType as a whole, as not all combinations of BarcodeBaseType and DeliveryBarcodeType are actually valid.")]
    public enum DeliveryBarcodeType 
    {
        /// <summary>
        /// Because Delivery is 0, default(DeliveryBarcodeType) is Delivery, not Unknown; an unset
        /// value reads as a delivery unless it is set to -1.
        /// </summary>
        Unknown = -1,
        Delivery = 0,
        Return = 1,
        TrackedReturn = 2,
        EvdaFen023 = 3,
        UnallocatedJobDelivery = 4,
        TeamDelivery = 5,
        DeliveryToStrategicEngineer = 6,
        TimedDelivery = 7,
        /// <summary>
        /// BOOT delivery
        /// </summary>
        ByBoot = 8,
    }

    /// <summary>
    /// Represents the destination type a delivery should be sent to. This is only relevant for deliveries. Returns are always set to the site or return location for the job.
    /// </summary>
    public enum DeliveryDestination
    {
        /// <summary>
        /// Numbering starts at 1, so an unset field of this type holds 0 and matches none of the
        /// four destinations.
        /// </summary>
        CurrentSite = 1,
        OtherSite = 2,
        HomeAddress = 3,
        OtherAddress = 4
    }

    /// <summary>
    /// Unlike DayOfWeekMask this is not a flags type, so a value picks exactly one channel; each
    /// channel's comment says the inbox is included, so WebServicePickupQueue does not also mean
    /// Message.
    /// </summary>
    public enum DeliveryEventTransferChannel
    {
        /// <summary>
        /// Everything goes to the inbox. This should ALWAYS happen
        /// </summary>
        None = 0,
        /// <summary>
        /// Everything goes to the inbox, and in addition, is sent to the site as a message
        /// </summary>
        Message = 1,
        /// <summary>
        /// Everything goes to the inbox, and in addition, is sent to the site using the PickupQueuingSystem platform web service
        /// </summary>
        WebServicePickupQueue = 2
    }
    
    /// <summary>
    /// The only member is 1, so default(DeliveryItemCustomerReferenceSource) is an unnamed 0.
    /// </summary>
    public enum DeliveryItemCustomerReferenceSource
    {
        FieldPersonOrderCustomerRef =  1,
    }

    public enum DeliveryItemEventSource
    {
        Hays = 1,
        ScannerScannedBarcode = 2,
        ScannerKeyedBarcode = 3,
        ScannerUnknown = 4,
        Ibox = 5,
        /// <summary>
        /// Set to the value of Ibox (5), so LockerBarcode and Ibox compare equal and cannot both
        /// appear as labels in one switch.
        /// </summary>
        LockerBarcode = Ibox,
        Website = 6,
        ThirdParty = 7,
        WarehouseSystem = 8,
        SiteManager = 9,
        PUDO = 10,
		EvdaFen = 11,
        Webservice = 12,
        Goldfish = 13,
        ClientKit = 14,
		/// <summary>
		/// The numbering jumps from 14 to 16, so no member has the value 15, and a cast of 15 gives
		/// an unnamed value that Enum.IsDefined rejects.
		/// </summary>
		SeldavanTransport = 16,
        DepotKit2Client = 17,
        DepotKit1Client = 18,
        MyEvdaFen = 19,
        SelfServeWeb = 20,
        SelfServeApp = 21
    }

}
