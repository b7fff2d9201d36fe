-- FittingRoomDS: the style colors in a customer's fitting room, what the model wears, and the outfits tried.
CREATE TABLE StyleColorInFittingRoom (
    CustomerGuid CHAR(36) NOT NULL,
    MachineGuid CHAR(36) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(10) NOT NULL,
    Cancel VARCHAR(1) NULL,
    CreateDate DATETIME NULL,
    PRIMARY KEY (CustomerGuid, MachineGuid, StyleID, ColorID)
);

CREATE TABLE FittingOn (
    CustomerGuid CHAR(36) NOT NULL,
    MachineGuid CHAR(36) NOT NULL,
    Model VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(10) NOT NULL,
    Place SMALLINT NULL,
    CreateDate DATETIME NULL,
    PRIMARY KEY (CustomerGuid, MachineGuid, Model, StyleID, ColorID)
);

CREATE TABLE FittingHistory (
    FittingGuid CHAR(36) NOT NULL PRIMARY KEY,
    CustomerGuid CHAR(36) NULL,
    MachineGuid CHAR(36) NULL,
    Model VARCHAR(20) NULL,
    OuterStyleID VARCHAR(20) NULL,
    OuterColorID VARCHAR(10) NULL,
    TopStyleID VARCHAR(20) NULL,
    TopColorID VARCHAR(10) NULL,
    BottomStyleID VARCHAR(20) NULL,
    BottomColorID VARCHAR(10) NULL,
    AccessoriesStyleID VARCHAR(20) NULL,
    AccessoriesColorID VARCHAR(10) NULL,
    CreateDate DATETIME NULL,
    KEY (CustomerGuid, MachineGuid)
);
