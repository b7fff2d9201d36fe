-- ProductExtension: the extended properties of styles (property types, properties, options, their values per style).

-- 类别可用的属性
CREATE TABLE CategoryProperty (
    CategoryID VARCHAR(20) NOT NULL,
    PropertyID INT NOT NULL,
    OptionID INT,
    PRIMARY KEY (CategoryID, PropertyID)
);

-- 款式的扩展属性值
CREATE TABLE ExtensionProperty (
    StyleID VARCHAR(20) NOT NULL,
    PropertyID INT NOT NULL,
    OptionID INT NOT NULL,
    `Value` TEXT,
    PRIMARY KEY (StyleID, PropertyID, OptionID)
);

-- 属性
CREATE TABLE Property (
    PropertyID INT NOT NULL,
    PropertyTypeID TINYINT UNSIGNED,
    `Name` VARCHAR(200),
    NameLKey VARCHAR(200),
    `Type` VARCHAR(20),
    Must VARCHAR(20),
    Priority INT,
    Regex TEXT,
    `Error` TEXT,
    Visible VARCHAR(20) DEFAULT 'Y',
    PRIMARY KEY (PropertyID)
);

-- 属性之间的关联
CREATE TABLE PropertyConnection (
    PropertyID INT NOT NULL,
    OptionID INT NOT NULL,
    ConnectPropertyID INT NOT NULL,
    ConnectOptionID INT NOT NULL,
    PRIMARY KEY (PropertyID, OptionID, ConnectPropertyID, ConnectOptionID)
);

-- 属性选项
CREATE TABLE PropertyOption (
    PropertyID INT NOT NULL,
    OptionID INT NOT NULL,
    `Name` VARCHAR(200),
    NameLKey VARCHAR(200),
    LinkTo VARCHAR(200),
    Visible VARCHAR(20) DEFAULT 'Y',
    PRIMARY KEY (PropertyID, OptionID)
);

-- 属性类型
CREATE TABLE PropertyType (
    PropertyTypeID TINYINT UNSIGNED NOT NULL,
    `Name` VARCHAR(200),
    PRIMARY KEY (PropertyTypeID)
);

-- 属性类型包含的属性选项
CREATE TABLE Relation (
    PropertyTypeID TINYINT UNSIGNED NOT NULL,
    PropertyID INT NOT NULL,
    OptionID INT NOT NULL,
    PRIMARY KEY (PropertyTypeID, PropertyID, OptionID)
);
