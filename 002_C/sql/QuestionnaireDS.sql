-- QuestionnaireDS: 问卷的答案选项与填写结果.

CREATE TABLE Answers (
    QuestionnaireGUID CHAR(36) NOT NULL,
    QuestionID INT NOT NULL,
    Bit INT NOT NULL,
    Answer VARCHAR(500),
    PRIMARY KEY (QuestionnaireGUID, QuestionID, Bit)
);

CREATE TABLE QuestionnaireResult (
    QuestionnaireResultGUID CHAR(36) NOT NULL PRIMARY KEY,
    QuestionnaireGUID CHAR(36)
);

CREATE TABLE QuestionnaireResultDetails (
    QuestionnaireResultGUID CHAR(36) NOT NULL,
    QuestionID INT NOT NULL,
    Choice INT,
    OpenAnswer TEXT,
    PRIMARY KEY (QuestionnaireResultGUID, QuestionID)
);
