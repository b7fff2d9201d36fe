-- EmployeeDS: 员工与权限.

CREATE TABLE Employee (
    OperatorID INT NOT NULL PRIMARY KEY,
    LoginName VARCHAR(50),
    NickName VARCHAR(50)
);

CREATE TABLE Permission (
    LoginName VARCHAR(50) NOT NULL,
    PermissionKey VARCHAR(50) NOT NULL,
    PRIMARY KEY (LoginName, PermissionKey)
);
