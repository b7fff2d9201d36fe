-- ComparingCartDS: the style colors that a browsing machine puts side by side.
CREATE TABLE ComparingCart (
    MachineGUID CHAR(36) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(10) NOT NULL,
    Cancel VARCHAR(1) NULL,
    PRIMARY KEY (MachineGUID, StyleID, ColorID)
);
