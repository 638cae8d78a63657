-- <subject>\Repository.sdf: questions, their property values, prints and the tables they read.
CREATE TABLE property_types (
  id int NOT NULL PRIMARY KEY,
  name nvarchar(100),
  input_method nvarchar(50),
  input_option ntext,
  auth int,
  memo nvarchar(255),
  seq int,
  regist int,
  search int,
  grid int);
INSERT INTO property_types (id, name, input_method, input_option, auth, memo, seq, regist, search, grid) VALUES
  (1001, '教科・科目', 'list', NULL, 0, NULL, 2, 1, 1, 1),
  (1002, '学校種', 'list', NULL, 0, NULL, 3, 1, 1, 1),
  (1003, '収録冊子（年度）', 'text', NULL, 0, NULL, 0, 1, 0, 0),
  (1004, '収録冊子（分類）', 'list', NULL, 0, NULL, 4, 1, 1, 1),
  (1005, '収録冊子（名称）', 'list', NULL, 0, NULL, 1, 1, 1, 1),
  (1006, '学年・教科', 'list', NULL, 0, NULL, 6, 1, 1, 1),
  (1007, 'ページ', 'text', NULL, 0, NULL, 7, 1, 0, 1),
  (1008, '問題種', 'list', NULL, 0, NULL, 8, 1, 1, 1),
  (1009, '問題番号', 'text', NULL, 0, NULL, 9, 1, 0, 1),
  (1010, '学年', 'list', NULL, 0, NULL, 10, 1, 1, 1),
  (1011, '著作権', 'list', NULL, 0, NULL, 11, 1, 0, 0),
  (1012, '章名', 'text', NULL, 0, NULL, 12, 1, 1, 1),
  (1013, '単元名', 'text', NULL, 0, NULL, 13, 1, 1, 1),
  (1014, '節名', 'text', NULL, 0, NULL, 14, 1, 1, 1),
  (1015, '項名', 'text', NULL, 0, NULL, 15, 1, 1, 1),
  (1016, '型', 'text', NULL, 0, NULL, 16, 1, 1, 1),
  (1017, '備考', 'text', NULL, 0, NULL, 17, 1, 0, 1),
  (1018, '難易度', 'list', NULL, 0, NULL, 18, 1, 1, 1),
  (1019, '問題著作者', 'text', NULL, 0, NULL, 19, 1, 0, 0),
  (1020, '著作権備考', 'text', NULL, 0, NULL, 20, 1, 0, 0),
  (1021, 'データ入力者', 'text', NULL, 0, NULL, 21, 1, 0, 0),
  (1022, '図版・写真作成者', 'text', NULL, 0, NULL, 22, 1, 0, 1);

-- Series (収録冊子). school "JH" is the system mathematics set, "H" the others; an import marks a
-- series installed (instal = 1) when one of its questions comes in.
CREATE TABLE series (
  keyid nvarchar(50) NOT NULL PRIMARY KEY,
  display nvarchar(100),
  name nvarchar(100),
  bunrui nvarchar(20),
  simbol nvarchar(20),
  instal int,
  school nvarchar(10),
  sort int);
INSERT INTO series (keyid, display, name, bunrui, simbol, instal, school, sort) VALUES
  ('TXS1M', 'システム数学1 テキスト', 'システム数1 テキスト', 'TXh', 'S1T', 0, 'JH', 1),
  ('CPS1D', 'システム数学1 代数編', 'システム数1 問題集代数', 'CP', 'S1D', 0, 'JH', 2),
  ('CPS1K', 'システム数学1 幾何編', 'システム数1 問題集幾何', 'CP', 'S1K', 0, 'JH', 3),
  ('TXS2M', 'システム数学2 テキスト', 'システム数2 テキスト', 'TXh', 'S2T', 0, 'JH', 4),
  ('CPS3M', 'システム数学3 問題集', 'システム数3 問題集標準', 'CP', 'S3P', 0, 'JH', 5),
  ('TXA1', '数学Ⅰ 教科書', '数学Ⅰ 教科書', 'TXh', 'A1T', 0, 'H', 11),
  ('TMA1', '数学Ⅰ 指導書', '数学Ⅰ 指導書', 'TXm', 'A1M', 0, 'H', 12),
  ('SRA1', '数学Ⅰ 参考書', '数学Ⅰ 参考書', 'SR', 'A1S', 0, 'H', 13),
  ('CPA1', '数学Ⅰ 問題集', '数学Ⅰ 問題集', 'CP', 'A1P', 0, 'H', 14),
  ('Se4H', 'セミナー4', 'セミナー4', 'CP', 'SE4', 0, 'H', 21);

CREATE TABLE questions (
  id int NOT NULL PRIMARY KEY,
  title nvarchar(100),
  category_code nvarchar(100),
  my_flg nvarchar(50),
  created datetime,
  modified datetime,
  filename nvarchar(200),
  uppdate int);

CREATE TABLE property_values (
  question_id int NOT NULL,
  type_id int NOT NULL,
  value nvarchar(300),
  created datetime,
  modified datetime,
  PRIMARY KEY (question_id, type_id));

CREATE TABLE templates (
  id int NOT NULL PRIMARY KEY,
  title nvarchar(100),
  path nvarchar(255),
  sort int);
INSERT INTO templates (id, title, path, sort) VALUES
  (1001, '標準', '{root}\sysavelHS\Templates\標準.dotx', 1);

CREATE TABLE names (
  id int NOT NULL PRIMARY KEY,
  title nvarchar(100),
  path nvarchar(255),
  sort int);
INSERT INTO names (id, title, path, sort) VALUES
  (1000, '指定なし', NULL, 0),
  (1001, '氏名欄', '{root}\sysavelHS\Templates\氏名欄.docx', 1);

-- Prints. Print maintenance leaves out category 1 (Math) or categories 1 to 4 (other subjects),
-- and user data (マイデータ).
CREATE TABLE prints (
  id int NOT NULL PRIMARY KEY,
  title nvarchar(100),
  directory_code nvarchar(100),
  category_code nvarchar(100),
  template_id int,
  name_id int,
  my_flg nvarchar(50),
  created datetime,
  modified datetime,
  filename nvarchar(200));
INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, my_flg, filename) VALUES
  (100001, '基本プリント', 'default', '1', 1001, 1001, '収録データ', '基本プリント.docx'),
  (100002, '単元プリント', 'default', '21', 1001, 1001, '収録データ', '単元プリント.docx'),
  (100003, '確認テスト', 'default', '5', 1001, 1001, '収録データ', '確認テスト.docx'),
  (200001, 'マイプリント', 'default', '5', 1001, 1001, 'マイデータ', 'マイプリント.docx');

CREATE TABLE print_list (
  print_id int NOT NULL,
  sort int,
  question_id int NOT NULL,
  created datetime,
  modified datetime);

-- The question grid: a K<id> column per property type, as ClsDB.MakeGridTbl builds it.
CREATE TABLE GridTbl (
  id int NOT NULL,
  title nvarchar(100),
  category_code nvarchar(100),
  my_flg nvarchar(50),
  filename nvarchar(200),
  created datetime,
  modified datetime,
  K1001 nvarchar(300), K1002 nvarchar(300), K1003 nvarchar(300), K1004 nvarchar(300),
  K1005 nvarchar(300), K1006 nvarchar(300), K1007 nvarchar(300), K1008 nvarchar(300),
  K1009 nvarchar(300), K1010 nvarchar(300), K1011 nvarchar(300), K1012 nvarchar(300),
  K1013 nvarchar(300), K1014 nvarchar(300), K1015 nvarchar(300), K1016 nvarchar(300),
  K1017 nvarchar(300), K1018 nvarchar(300), K1019 nvarchar(300), K1020 nvarchar(300),
  K1021 nvarchar(300), K1022 nvarchar(300));
