-- IP 地址段所在的城市 (Tiger.EShop.Entity.Common.IPAddress.GetCityID): 地址以整数 a*2^24 + b*2^16 + c*2^8 + d 表示
CREATE TABLE IPCity (
    FromValue BIGINT NOT NULL,
    ToValue BIGINT NOT NULL,
    CityID INT NOT NULL,
    PRIMARY KEY (FromValue)
);
