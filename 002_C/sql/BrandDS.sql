-- BrandDS: 品牌

-- 品牌及其位
CREATE TABLE Brand (
    BrandID VARCHAR(50) NOT NULL,
    BitNumber INT,
    PRIMARY KEY (BrandID)
);
