-- LanguageResourceDS: languages and the multi-language resources

CREATE TABLE Language (
    LanguageID VARCHAR(10) NOT NULL,
    ID INT NOT NULL,
    Name VARCHAR(100),
    PRIMARY KEY (LanguageID)
);

-- RefType: STYLE, CATEGORY, MASTER ...; RefID: the style or category the resource belongs to;
-- MarketID empty for all markets; InCommonUse: loaded into memory at start
CREATE TABLE LanguageResources (
    LanguageID VARCHAR(10) NOT NULL,
    ResourceKey VARCHAR(200) NOT NULL,
    Value TEXT,
    RefType VARCHAR(20),
    RefID VARCHAR(50),
    MarketID VARCHAR(10),
    InCommonUse TINYINT(1),
    PRIMARY KEY (LanguageID, ResourceKey),
    KEY IX_LanguageResources_Ref (RefType, RefID)
);
