-- IPRangDS: IP ranges (as numbers a*16777216 + b*65536 + c*256 + d) and the web site each type of range goes to

CREATE TABLE IPRang (
    FromValue BIGINT NOT NULL,
    ToValue BIGINT NOT NULL,
    Type INT,
    PRIMARY KEY (FromValue, ToValue)
);

CREATE TABLE WebSiteMaster (
    Type INT NOT NULL,
    Address VARCHAR(300),
    PRIMARY KEY (Type)
);
