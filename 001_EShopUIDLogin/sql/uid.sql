-- UID database: the users that LocalUserManager checks, and its stored procedures (es_uid_global_*).
CREATE TABLE uid_user (
    UIDGuid CHAR(36) NOT NULL PRIMARY KEY,
    UserName VARCHAR(256) NOT NULL UNIQUE,
    Password VARCHAR(256) NOT NULL,
    CreateDate DATETIME NOT NULL,
    PasswordQuestion VARCHAR(256) NULL,
    PasswordAnswer VARCHAR(256) NULL
);

CREATE TABLE uid_union_user (
    UnionID VARCHAR(256) NOT NULL,
    UnionType VARCHAR(50) NOT NULL,
    UIDGuid CHAR(36) NOT NULL,
    PRIMARY KEY (UnionID, UnionType)
);

DELIMITER //

-- 0: user and password match; 1: wrong password; 2: unknown user
CREATE PROCEDURE es_uid_global_CheckUser(psUser VARCHAR(256), psPassword VARCHAR(256))
BEGIN
    DECLARE iRet INT DEFAULT 2;
    SELECT IF(Password = psPassword, 0, 1) INTO iRet FROM uid_user WHERE UserName = psUser;
    SELECT iRet;
END //

-- the UID of a union id and type, '' when there is none
CREATE PROCEDURE es_uid_global_CheckUnionUser(pcUser VARCHAR(256), pcType VARCHAR(50))
BEGIN
    SELECT IFNULL((SELECT CAST(UIDGuid AS CHAR(40)) FROM uid_union_user WHERE UnionID = pcUser AND UnionType = pcType), '');
END //

-- the new user's UID, '' when the name is taken
CREATE PROCEDURE es_uid_global_CreateUser(psUser VARCHAR(256), psPassword VARCHAR(256))
BEGIN
    DECLARE sGuid VARCHAR(40) DEFAULT '';
    IF NOT EXISTS (SELECT 1 FROM uid_user WHERE UserName = psUser) THEN
        SET sGuid = UUID();
        INSERT INTO uid_user (UIDGuid, UserName, Password, CreateDate) VALUES (sGuid, psUser, psPassword, NOW());
    END IF;
    SELECT sGuid;
END //

-- a user with a union id and type; '' when the name or the union id is taken
CREATE PROCEDURE es_uid_global_CreateUnionUser(psUser VARCHAR(256), psPassword VARCHAR(256), psId VARCHAR(256), psType VARCHAR(50))
BEGIN
    DECLARE sGuid VARCHAR(40) DEFAULT '';
    IF NOT EXISTS (SELECT 1 FROM uid_user WHERE UserName = psUser)
       AND NOT EXISTS (SELECT 1 FROM uid_union_user WHERE UnionID = psId AND UnionType = psType) THEN
        SET sGuid = UUID();
        INSERT INTO uid_user (UIDGuid, UserName, Password, CreateDate) VALUES (sGuid, psUser, psPassword, NOW());
        INSERT INTO uid_union_user (UnionID, UnionType, UIDGuid) VALUES (psId, psType, sGuid);
    END IF;
    SELECT sGuid;
END //

CREATE PROCEDURE es_uid_global_GetUserByName(psUser VARCHAR(256))
BEGIN
    SELECT IFNULL((SELECT CAST(UIDGuid AS CHAR(40)) FROM uid_user WHERE UserName = psUser), '');
END //

CREATE PROCEDURE es_uid_global_GetUserByGUID(UIDGuid CHAR(36))
BEGIN
    SELECT u.UserName FROM uid_user u WHERE u.UIDGuid = UIDGuid;
END //

CREATE PROCEDURE es_uid_global_GetUserPassword(psUser VARCHAR(256))
BEGIN
    SELECT Password FROM uid_user WHERE UserName = psUser;
END //

-- 0: changed; 1: wrong user or old password
CREATE PROCEDURE es_uid_global_ChangeUserPassword(psUser VARCHAR(256), psOldPassword VARCHAR(256), psNewPassword VARCHAR(256))
BEGIN
    UPDATE uid_user SET Password = psNewPassword WHERE UserName = psUser AND Password = psOldPassword;
    SELECT IF(ROW_COUNT() = 1, 0, 1);
END //

-- 0: renamed; 1: unknown UID or the new name is taken
CREATE PROCEDURE es_uid_global_ChangeUserName(pgUserGUID CHAR(36), psNewName VARCHAR(256))
BEGIN
    IF EXISTS (SELECT 1 FROM uid_user WHERE UserName = psNewName) THEN
        SELECT 1;
    ELSE
        UPDATE uid_user SET UserName = psNewName WHERE UIDGuid = pgUserGUID;
        SELECT IF(ROW_COUNT() = 1, 0, 1);
    END IF;
END //

-- 1: question set (the original answer matches the one stored, or none is stored); 0: not set
CREATE PROCEDURE es_Entity_SetPasswordQuestionByCustomerGUID(psCustomerGUID CHAR(36), psOrigAnsr VARCHAR(256), psQuestion VARCHAR(256), psAnswer VARCHAR(256))
BEGIN
    UPDATE uid_user SET PasswordQuestion = psQuestion, PasswordAnswer = psAnswer
     WHERE UIDGuid = psCustomerGUID AND (PasswordAnswer IS NULL OR PasswordAnswer = psOrigAnsr);
    SELECT ROW_COUNT();
END //

CREATE PROCEDURE es_uid_global_GetCreateDate(UIDGuid CHAR(36))
BEGIN
    SELECT u.CreateDate FROM uid_user u WHERE u.UIDGuid = UIDGuid;
END //

DELIMITER ;
