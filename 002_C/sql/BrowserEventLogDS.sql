-- BrowserEventLogDS: browsing events and logs; AlsoClickCampaign and EventLogSummer are computed from them by the adapters

CREATE TABLE ClickCampaignLog (
    BrowserGUID CHAR(36) NOT NULL,
    CampaignID INT NOT NULL,
    ClickDate DATETIME NOT NULL,
    PRIMARY KEY (BrowserGUID, CampaignID, ClickDate)
);

CREATE TABLE ClickProductLog (
    BrowserGUID CHAR(36) NOT NULL,
    StyleID VARCHAR(50) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    ClickDate DATETIME(6) NOT NULL,   -- to the microsecond, as the clicks are told apart in memory
    PRIMARY KEY (BrowserGUID, StyleID, ColorID, ClickDate)
);

CREATE TABLE CustomerLogin (
    CustomerGUID CHAR(36) NOT NULL,
    BrowserGUID CHAR(36) NOT NULL,
    LoginDate DATETIME NOT NULL,
    IPAddress VARCHAR(50),
    PRIMARY KEY (CustomerGUID, BrowserGUID, LoginDate)
);

-- the fields of the event records sent to the message queue: ToRef 1 = visit (ToObject "market-brand", FromObject the
-- referring customer's id), 3 = login, 6 = campaign click, 11/13 = product click ...
CREATE TABLE EventLogDetail (
    EventGUID CHAR(36) NOT NULL,
    CustomerGUID CHAR(36),
    BrowserGUID CHAR(36),
    ToObject VARCHAR(100),
    ToRef INT,
    FromObject VARCHAR(300),
    FromRef INT,
    EventDate DATETIME,
    IPAddress VARCHAR(50),
    PRIMARY KEY (EventGUID),
    KEY IX_EventLogDetail_Browser (BrowserGUID),
    KEY IX_EventLogDetail_From (FromObject(50))
);

CREATE TABLE SearchEngine (
    ID INT NOT NULL,
    `Key` VARCHAR(50),
    Name VARCHAR(100),
    PRIMARY KEY (ID)
);

INSERT INTO SearchEngine (ID, `Key`, Name) VALUES
    (1, 'Baiduspider', 'Baidu'), (2, 'Googlebot', 'Google'), (3, 'iaskspider', 'iAsk'), (4, 'YodaoBot', 'Yodao'),
    (5, 'msnbot', 'MSN'), (6, 'Sogou', 'Sogou'), (7, 'Sosospider', 'Soso'), (8, 'Slurp', 'Yahoo');

CREATE TABLE ViewPageLog (
    ViewGUID CHAR(36) NOT NULL,
    BrowserGUID CHAR(36),
    SessionID VARCHAR(100),
    PageURL VARCHAR(300),
    ViewDate DATETIME,
    PRIMARY KEY (ViewGUID)
);
