-- ContactDS: 联系方式

-- 联系方式: 电话、手机、电邮
CREATE TABLE Contact (
    ContactGUID CHAR(36) NOT NULL,
    PrimaryTelephoneCountryPerfix VARCHAR(50),
    PrimaryTelephoneAreaPerfix VARCHAR(50),
    PrimaryTelephone VARCHAR(50),
    SecondaryTelephoneCountryPerfix VARCHAR(50),
    SecondaryTelephoneAreaPerfix VARCHAR(50),
    SecondaryTelephone VARCHAR(50),
    MobileCountryPerfix VARCHAR(50),
    MobileAreaPerfix VARCHAR(50),
    Mobile VARCHAR(50),
    EmailAddress VARCHAR(50),
    IM VARCHAR(50),
    PRIMARY KEY (ContactGUID)
);
